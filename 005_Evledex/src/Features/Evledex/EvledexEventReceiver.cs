/*
 * When the feature is activated on a site collection, sets the root web's title and description
 * and then saves them.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Permissions;
using Microsoft.SharePoint.Administration;

namespace Evledex.Features.Evledex
{
    /// <summary>
    /// This class handles the event raised during feature activation.
    /// </summary>

    [Guid("81389a36-a320-4818-8407-df482e59cb42")]
    public class EvledexEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The as cast gives null when the feature's parent is not an SPSite, and then no web
            // is changed.
            SPSite site = properties.Feature.Parent as SPSite;

            if (site != null)
            {
                SPWeb rootWeb = site.RootWeb;
               
                //Set site title and description
                rootWeb.Title = "Evledex Demowebseite";
                rootWeb.Description = "Angepasste Beschreibung über einen Feature Receiver";
                // Update writes the new title and description. Without it, the changes would stay
                // only in this object.
                rootWeb.Update();
            }

        }
    }
}
