/*
 * Declares the WCF service contract with one operation, GetLists, which returns list titles as
 * strings.
 */
using System.Collections.Generic;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;

namespace CustomWcfService
{
    [ServiceContract]
    public interface IService1
    {
        [OperationContract]
        List<string> GetLists();
    }
}
