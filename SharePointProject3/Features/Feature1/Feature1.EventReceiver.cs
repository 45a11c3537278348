using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Navigation;
using Microsoft.SharePoint.Publishing;

namespace SharePointProject3.Features.Feature1
{
    /// <summary>
    /// The fixed Guid gives this receiver class a stable identity, so keep it unchanged.
    /// </summary>
    [Guid("da4e0231-cc72-409e-a98f-7539e36681b1")]
    public class Feature1EventReceiver : SPFeatureReceiver
    {
        //When the feature is activated this code is executed
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {

            // The cast assumes a site-collection-scoped feature; at any other scope Parent is not
            // an SPSite and the cast throws InvalidCastException.
            SPSite oSiteCollection = (SPSite)properties.Feature.Parent;
            // All page and list lookups below run against this one web, disposed when the method ends.
            using SPWeb oWeb = oSiteCollection.OpenWeb();

            //create the publishing web reference object
            PublishingWeb pWeb = null;

            //check the publishing web and get it on the web level 
            PublishingWeb.IsPublishingWeb(oWeb);
            // Page lookups key on full URLs built from pWeb.Url.
            pWeb = PublishingWeb.GetPublishingWeb(oWeb);
            PublishingPageCollection ppCol = pWeb.GetPublishingPages();

            //SearchResults.aspx existence check
            PublishingPage page = null;
            //Iclude in current navigation and Global navigation false


            if (ppCol[pWeb.Url + @"/Pages/SearchResults.aspx"] != null)
            {

                // The key is the web URL plus the page path, so a web at .../sites/a gives
                // .../sites/a/Pages/SearchResults.aspx; a page that is absent is skipped.
                page = ppCol[pWeb.Url + @"/Pages/SearchResults.aspx"];
                // Clearing both flags and updating the page hides it from current (left) and global
                // (top) navigation.
                page.IncludeInCurrentNavigation = false;
                page.IncludeInGlobalNavigation = false;
                page.Update();
            }

            //FilteredLibrary.aspx existence check
            if (ppCol[pWeb.Url + @"/Pages/FilteredLibrary.aspx"] != null)
            {

                page = ppCol[pWeb.Url + @"/Pages/FilteredLibrary.aspx"];
                page.IncludeInCurrentNavigation = false;
                page.IncludeInGlobalNavigation = false;
                page.Update();
            }

            //PubDocumentDetails.aspx existence check
            if (ppCol[pWeb.Url + @"/Pages/PubDocumentDetails.aspx"] != null)
            {

                page = ppCol[pWeb.Url + @"/Pages/PubDocumentDetails.aspx"];
                page.IncludeInCurrentNavigation = false;
                page.IncludeInGlobalNavigation = false;
                page.Update();
            }

            //PendDocumentDetails.aspx existence check
            if (ppCol[pWeb.Url + @"/Pages/PendDocumentDetails.aspx"] != null)
            {

                page = ppCol[pWeb.Url + @"/Pages/PendDocumentDetails.aspx"];
                page.IncludeInCurrentNavigation = false;
                page.IncludeInGlobalNavigation = false;
                page.Update();
            }






            //Adding Column on Published Documents library
            SPList list = oWeb.Lists["Published Documents"];
            SPContentType contentType = oWeb.AvailableContentTypes["Healthcare Policy"];


            // Each check lets the feature be reactivated without adding a column the library
            // already has.
            if (!list.Fields.ContainsField("Subject"))
            {
                // The field definition comes from the Healthcare Policy content type, so that
                // content type must be available on the web.
                list.Fields.Add(contentType.Fields["Subject"]);
            }
            if (!list.Fields.ContainsField("Resource Type"))
            {
                list.Fields.Add(contentType.Fields["Resource Type"]);
            }
            if (!list.Fields.ContainsField("Publishing Department"))
            {
                list.Fields.Add(contentType.Fields["Publishing Department"]);
            }

            // Column additions are persisted here together, after all three checks.
            list.Update();


            //Adding Column on Pending Documents library   
            SPList list2 = oWeb.Lists["Pending Documents"];


            if (!list2.Fields.ContainsField("Subject"))
            {
                // The Pending Documents library takes its fields from the same Healthcare Policy
                // content type, so both libraries get the same definitions.
                list2.Fields.Add(contentType.Fields["Subject"]);
            }
            if (!list2.Fields.ContainsField("Resource Type"))
            {
                list2.Fields.Add(contentType.Fields["Resource Type"]);
            }
            if (!list2.Fields.ContainsField("Publishing Department"))
            {
                list2.Fields.Add(contentType.Fields["Publishing Department"]);
            }

            list2.Update();
        }
    }
}
