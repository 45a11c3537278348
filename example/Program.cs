// Does SharePoint's part of activating a feature: makes what the feature is activated on, calls the
// feature's receiver with it as Feature.Parent, and prints what the receiver left.
// dotnet run --project example -- <feature> <file> [--central-admin]
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Publishing;

// args[0] names the feature and args[1] is a file: an XML site description for SharePointProject3,
// otherwise a web.config path. With fewer than two arguments this line throws.
string feature = args[0], file = args[1];
if (feature == "SharePointProject3")
{
    // The root carries the site url and holds page, list and contentType children; list and
    // contentType elements hold field children.
    XElement description = XElement.Load(file);
    SPSite site = new SPSite((string)description.Attribute("url"));
    SPWeb web = site.OpenWeb();
    // Add stores each page in the web's saved list as well as in this collection of copies, so
    // pages added here exist when the receiver reads them.
    PublishingPageCollection pages = PublishingWeb.GetPublishingWeb(web).GetPublishingPages();
    foreach (XElement page in description.Elements("page"))
    {
        pages.Add((string)page.Attribute("name"));
    }
    foreach (XElement element in description.Elements("list"))
    {
        // Fields are added before the list joins the web; a repeated field name or list title
        // throws, because these collections are keyed by title.
        SPList list = new SPList((string)element.Attribute("title"));
        AddFields(list.Fields, element);
        web.Lists.Add(list);
    }
    foreach (XElement element in description.Elements("contentType"))
    {
        SPContentType contentType = new SPContentType((string)element.Attribute("name"));
        AddFields(contentType.Fields, element);
        web.AvailableContentTypes.Add(contentType);
    }

    // Parent is the SPSite, not the web, so the receiver has to open the web itself.
    Activate(new SharePointProject3.Features.Feature1.Feature1EventReceiver(), site);
    // Pages are read anew because the earlier collection holds copies; only changes the receiver
    // saved with Update show here.
    foreach (PublishingPage page in PublishingWeb.GetPublishingWeb(web).GetPublishingPages())
    {
        Console.WriteLine($"{page.Url} current={page.IncludeInCurrentNavigation} global={page.IncludeInGlobalNavigation}");
    }
    foreach (SPList list in web.Lists)
    {
        Console.WriteLine($"{list.Title}: {string.Join(", ", list.Fields.Select(field => field.Title))}");
    }
}
else
{
    // An unknown name throws before any web application is made or any file is touched.
    SPFeatureReceiver receiver = feature switch
    {
        "Readership" => new Readership.Features.WebConfigEntries.WebConfigEntriesEventReceiver(),
        "ReadershipWebConfigUpdate" => new ReadershipWebConfigUpdate.Features.WebConfigEntry.WebConfigEntryEventReceiver(),
        _ => throw new ArgumentException("unknown feature: " + feature),
    };
    // The constructor registers the application with the static ContentService; "--central-admin"
    // anywhere in args marks it as the administration application.
    Activate(receiver, new SPWebApplication(SPWebService.ContentService, file, args.Contains("--central-admin")));
    // The file changes only if ApplyWebConfigModifications runs after Update, so this prints
    // whatever the receiver left persisted and applied.
    Console.WriteLine(File.ReadAllText(file));
}

// Each call builds fresh properties, so nothing from an earlier activation reaches the receiver
// through them.
static void Activate(SPFeatureReceiver receiver, object parent) =>
    receiver.FeatureActivated(new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = parent } });

static void AddFields(SPFieldCollection fields, XElement owner)
{
    // Each field child adds one SPField titled by its name attribute, in document order.
    foreach (XElement field in owner.Elements("field"))
    {
        fields.Add(new SPField((string)field.Attribute("name")));
    }
}
