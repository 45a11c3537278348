using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;

namespace ReadershipWebConfigUpdate.Features.WebConfigEntry
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("78018b9e-3b4a-44f1-bca3-6dc9ebfdd56d")]
    public class WebConfigEntryEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Holds the first modification built by the latest ModifyWebConfigEntries call; the second
        /// one lives only in a local variable.
        /// </summary>
        SPWebConfigModification webConfigModification = null;

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The feature's parent is read as a web application, which then holds the
            // modifications.
            SPWebApplication webApp = properties.Feature.Parent as SPWebApplication;

            // Any failure is rethrown, so activation fails when the redirects were not written.
            try
            {
                ModifyWebConfigEntries(webApp);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void ModifyWebConfigEntries(SPWebApplication oWebApp)
        {
            webConfigModification = new SPWebConfigModification();
            // Path finds the assemblyBinding element by local name and namespace URI, because that
            // element sits in the asm.v1 namespace and a bare element name would not match it.
            webConfigModification.Path = @"configuration/runtime/*[local-name()='assemblyBinding' and namespace-uri()='urn:schemas-microsoft-com:asm.v1']";
            // For an EnsureChildNode entry, Name is an XPath that SharePoint checks under Path for
            // an existing node; it matches the attributes written in Value, so activating again
            // finds the node rather than adding a second one.
            webConfigModification.Name = @"*[local-name()='dependentAssembly'][*/@name='Microsoft.SharePoint.ApplicationPages'][*/@publicKeyToken='71e9bce111e9429c'][*/@culture='neutral']";
            webConfigModification.Value = @"<dependentAssembly><assemblyIdentity name='Microsoft.SharePoint.ApplicationPages' publicKeyToken='71e9bce111e9429c' culture='neutral' /><bindingRedirect oldVersion='12.0.0.0' newVersion='14.0.0.0' /></dependentAssembly>";


            SPWebConfigModification webConfigModification2 = new SPWebConfigModification();
            webConfigModification2.Path = @"configuration/runtime/*[local-name()='assemblyBinding' and namespace-uri()='urn:schemas-microsoft-com:asm.v1']";
            webConfigModification2.Name = @"*[local-name()='dependentAssembly'][*/@name='Microsoft.SharePoint.ApplicationPages.Administration'][*/@publicKeyToken='71e9bce111e9429c'][*/@culture='neutral']";
            webConfigModification2.Value = @"<dependentAssembly><assemblyIdentity name='Microsoft.SharePoint.ApplicationPages.Administration' publicKeyToken='71e9bce111e9429c' culture='neutral' /><bindingRedirect oldVersion='12.0.0.0' newVersion='14.0.0.0' /></dependentAssembly>";
            
            
            // The two entries have different owners, so each can be found by its owner later;
            // Sequence sets the order in which they are applied.
            webConfigModification.Owner = "Readership0";
            webConfigModification.Sequence = 0;
            webConfigModification.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;

            webConfigModification2.Owner = "Readership1";
            webConfigModification2.Sequence = 1;
            webConfigModification2.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;

            // Adding to the collection only records the entries; Update saves them with the web
            // application.
            oWebApp.WebConfigModifications.Add(webConfigModification);
            oWebApp.WebConfigModifications.Add(webConfigModification2);
            oWebApp.Update();

            // Writes the saved entries into the web.config files.
            SPWebService.ContentService.ApplyWebConfigModifications();
            SPWebService.ContentService.WebApplications[oWebApp.Id].Update();

            SPWebService.ContentService.WebApplications[oWebApp.Id].WebService.ApplyWebConfigModifications();//here we enforce application of modifications

        }

    }
}
