/*
 * Builds an in-memory site with three publishing pages, two lists and a "Healthcare Policy"
 * content type, then activates Feature1 with the SPSite as Feature.Parent. Afterwards it checks
 * that only Default.aspx is still in either navigation and that both lists hold the content type's
 * three fields in its order.
 */
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using SharePointProject3.Features.Feature1;
using Xunit;

public class SiteFeatureTests
{
    [Fact]
    public void HidesExistingPagesAndAddsMissingPolicyFields()
    {
        var site = new SPSite("http://intranet/sites/policy");
        SPWeb web = site.OpenWeb();
        PublishingPageCollection pages = PublishingWeb.GetPublishingWeb(web).GetPublishingPages();
        foreach (string name in new[] { "Default.aspx", "SearchResults.aspx", "FilteredLibrary.aspx" })
        {
            // Add also stores each page in the web's saved list, with both navigation flags true
            // by default, so the receiver finds all three pages.
            pages.Add(name);
        }
        var published = new SPList("Published Documents");
        var pending = new SPList("Pending Documents");
        // Pending already holds "Subject". Adding it again would throw in SPFieldCollection, so
        // the expected order at the end implies that only the missing fields are appended after
        // it.
        pending.Fields.Add(new SPField("Subject"));
        var policy = new SPContentType("Healthcare Policy");
        foreach (string name in new[] { "Subject", "Resource Type", "Publishing Department" })
        {
            policy.Fields.Add(new SPField(name));
        }
        web.Lists.Add(published);
        web.Lists.Add(pending);
        web.AvailableContentTypes.Add(policy);

        new Feature1EventReceiver().FeatureActivated(new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = site } });

        // Read anew, so only what the receiver saved counts.
        pages = PublishingWeb.GetPublishingWeb(web).GetPublishingPages();
        // The indexer returns null for an unknown url, so a missing home page would make the
        // assertion on the next lines fail.
        PublishingPage home = pages[web.Url + "/Pages/Default.aspx"];
        Assert.All(pages.Where(p => p != home), p => Assert.False(p.IncludeInCurrentNavigation || p.IncludeInGlobalNavigation));
        Assert.True(home.IncludeInCurrentNavigation && home.IncludeInGlobalNavigation);
        Assert.Equal(new[] { "Subject", "Resource Type", "Publishing Department" }, published.Fields.Select(f => f.Title));
        Assert.Equal(new[] { "Subject", "Resource Type", "Publishing Department" }, pending.Fields.Select(f => f.Title));
    }
}
