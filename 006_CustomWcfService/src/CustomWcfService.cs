/*
 * Implements a WCF operation that returns the title of each list in the SharePoint web of the
 * current request, read through SPContext.Current, in the order the web's list collection
 * enumerates them.
 */
using System.Collections.Generic;
using System.Web;
using System.ServiceModel.Activation;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.ServiceModel;
using Microsoft.SharePoint.Client.Services;
using Microsoft.SharePoint;

namespace CustomWcfService
{
    /// <summary>
    /// ASP.NET compatibility is required so the operation runs inside the HTTP request whose
    /// context SPContext.Current reads.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    [BasicHttpBindingServiceMetadataExchangeEndpointAttribute]
    public class CustomWcfService : IService1
    {
        public List<string> GetLists()
        {
            List<string> allListsInWeb = new List<string>();

            foreach (SPList list in SPContext.Current.Web.Lists)
            {
                allListsInWeb.Add(list.Title);
            }
            return allListsInWeb;
        }
    }
}
