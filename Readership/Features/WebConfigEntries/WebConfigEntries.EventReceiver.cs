using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Readership.Features.WebConfigEntries
{
    /// <summary>
    /// This class handles events raised during feature activation.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("3226365c-b305-40fb-89dd-e8fc5230c26e")]
    public class WebConfigEntriesEventReceiver : SPFeatureReceiver
    {
      public override void  FeatureActivated(SPFeatureReceiverProperties properties)
      {
        // The cast yields null when the feature's parent is not a web application; the access
        // below then throws and activation fails.
        SPWebApplication oWebApp = properties.Feature.Parent as SPWebApplication;
        
        // Any exception is rethrown, so activation fails when the configuration was not changed.
        try
        {
          // The central administration application is never given these redirects.
          if (!oWebApp.IsAdministrationWebApplication)
          {
            ModifyWebConfigEntries(oWebApp);
          }
        }
        catch (Exception)
        {
          throw;
        }
      }

      public void ModifyWebConfigEntries(SPWebApplication oWebApp)
      {
        SPWebConfigModification oWebConfigMod  = new SPWebConfigModification();
        // specify lowest root element that is guaranteed to be unique
        oWebConfigMod.Path = @"configuration/runtime/*[local-name()='assemblyBinding' and namespace-uri()='urn:schemas-microsoft-com:asm.v1']";
        // identify unique element by name and value
        oWebConfigMod.Name = @"*[local-name()='dependentAssembly'][*/@name='Microsoft.SharePoint.ApplicationPages.Administration'][*/@publicKeyToken='71e9bce111e9429c'][*/@culture='neutral']";
        // element to be inserted
        oWebConfigMod.Value = @"<dependentAssembly><assemblyIdentity name='Microsoft.SharePoint.ApplicationPages.Administration' publicKeyToken='71e9bce111e9429c' culture='neutral' /><bindingRedirect oldVersion='12.0.0.0' newVersion='14.0.0.0' /></dependentAssembly>";
        // unique identifier for tracking changes
        oWebConfigMod.Owner = "Readership1";
        // sequence must be unique within owner or not be specified
        oWebConfigMod.Sequence = 1;
        // EnsureChildNode inserts Value under Path only when no child matches Name, so Name must
        // match the element in Value or every activation adds another copy.
        oWebConfigMod.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;
        oWebApp.WebConfigModifications.Add(oWebConfigMod);
        // The modification is only persisted once the web application is updated, so Update must
        // come before the apply call.
        oWebApp.Update();
        // Pushes every pending modification into web.config on each server in the farm.
        SPWebService.ContentService.ApplyWebConfigModifications();
        SPWebService.ContentService.WebApplications[oWebApp.Id].Update();
        SPWebService.ContentService.WebApplications[oWebApp.Id].WebService.ApplyWebConfigModifications();

        // Same path and pattern as above, differing only in assembly name.
        SPWebConfigModification oWebConfigMod0  = new SPWebConfigModification();
        oWebConfigMod0.Path = @"configuration/runtime/*[local-name()='assemblyBinding' and namespace-uri()='urn:schemas-microsoft-com:asm.v1']";
        oWebConfigMod0.Name = @"*[local-name()='dependentAssembly'][*/@name='abc'][*/@publicKeyToken='71e9bce111e9429c'][*/@culture='neutral']";
        oWebConfigMod0.Value = @"<dependentAssembly><assemblyIdentity name='abc' publicKeyToken='71e9bce111e9429c' culture='neutral' /><bindingRedirect oldVersion='12.0.0.0' newVersion='14.0.0.0' /></dependentAssembly>";
        // A separate owner lets this entry be found and removed independently of the first one.
        oWebConfigMod0.Owner = "Readership0";
        oWebConfigMod0.Sequence = 0;
        oWebConfigMod0.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;
        oWebApp.WebConfigModifications.Add(oWebConfigMod0);
        oWebApp.Update();
        SPWebService.ContentService.ApplyWebConfigModifications();
        SPWebService.ContentService.WebApplications[oWebApp.Id].Update();
        SPWebService.ContentService.WebApplications[oWebApp.Id].WebService.ApplyWebConfigModifications();

      }
    }
}
