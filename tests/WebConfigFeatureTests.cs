/*
 * Each test writes a fresh config file holding an empty assemblyBinding element, makes a web
 * application on it through the shared ContentService and activates a receiver with that
 * application as Feature.Parent. It then reads back which binding redirects the file holds: two
 * activations must give each redirect once, central administration must gain none from Readership,
 * and a site as parent must throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Readership.Features.WebConfigEntries;
using ReadershipWebConfigUpdate.Features.WebConfigEntry;
using Xunit;

// SPWebService.ContentService is static and applies every web application it lists.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WebConfigFeatureTests
{
    /// <summary>
    /// New children are parsed inside an element of their parent's namespace, so the redirects land
    /// in this namespace and a query without it would find nothing.
    /// </summary>
    private static readonly XNamespace Asm = "urn:schemas-microsoft-com:asm.v1";

    [Theory]
    [InlineData(typeof(WebConfigEntriesEventReceiver), "Microsoft.SharePoint.ApplicationPages.Administration", "abc")]
    [InlineData(typeof(WebConfigEntryEventReceiver), "Microsoft.SharePoint.ApplicationPages", "Microsoft.SharePoint.ApplicationPages.Administration")]
    public void ActivatingTwiceWritesEachRedirectOnce(Type receiver, string first, string second)
    {
        string file = Activate(receiver, false, 2);

        var redirects = XDocument.Load(file).Descendants(Asm + "assemblyIdentity").Select(e => (string)e.Attribute("name"));
        // Assert.Equal on sequences checks both count and order, so a redirect written twice
        // across the two activations would fail here.
        Assert.Equal(new[] { first, second }, redirects);
        Assert.All(XDocument.Load(file).Descendants(Asm + "bindingRedirect"), r => Assert.Equal("14.0.0.0", (string)r.Attribute("newVersion")));
    }

    [Fact]
    public void ReadershipLeavesCentralAdministrationUnchanged()
    {
        string file = Activate(typeof(WebConfigEntriesEventReceiver), true, 1);

        Assert.Empty(XDocument.Load(file).Descendants(Asm + "dependentAssembly"));
    }

    [Theory]
    [InlineData(typeof(WebConfigEntriesEventReceiver))]
    [InlineData(typeof(WebConfigEntryEventReceiver))]
    public void ActivationOnASiteFails(Type receiver)
    {
        var properties = new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = new SPSite("http://intranet") } };

        // ThrowsAny accepts any exception type, since the parent here is an SPSite rather than an
        // SPWebApplication.
        Assert.ThrowsAny<Exception>(() => ((SPFeatureReceiver)Activator.CreateInstance(receiver)).FeatureActivated(properties));
    }

    private static string Activate(Type receiver, bool centralAdministration, int times)
    {
        // ContentService is static and keeps every web application ever registered, so each call
        // gets its own file name to keep runs apart.
        string file = Path.Combine(AppContext.BaseDirectory, Guid.NewGuid() + ".config");
        File.WriteAllText(file, "<configuration><runtime><assemblyBinding xmlns='urn:schemas-microsoft-com:asm.v1' /></runtime></configuration>");
        var webApplication = new SPWebApplication(SPWebService.ContentService, file, centralAdministration);
        for (int i = 0; i < times; i++)
        {
            // Each activation gets a new receiver and new properties, so only the web application
            // and its file carry state from one pass to the next.
            var properties = new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = webApplication } };
            ((SPFeatureReceiver)Activator.CreateInstance(receiver)).FeatureActivated(properties);
        }
        return file;
    }
}
