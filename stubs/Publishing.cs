// Stand-in for SharePoint's object model (Microsoft.SharePoint.Publishing): only the members that the
// feature receivers call, plus what a host needs to give a web its pages. It is not SharePoint; see README.md.
using System.Collections.ObjectModel;

namespace Microsoft.SharePoint.Publishing
{
    public class PublishingWeb
    {
        private readonly SPWeb web;

        private PublishingWeb(SPWeb web)
        {
            this.web = web;
        }

        public string Url => web.Url;

        public static bool IsPublishingWeb(SPWeb web) => web.PublishingPages != null;

        public static PublishingWeb GetPublishingWeb(SPWeb web) => new PublishingWeb(web);

        public PublishingPageCollection GetPublishingPages() => web.PublishingPages ??= new PublishingPageCollection(Url);
    }

    public class PublishingPageCollection : KeyedCollection<string, PublishingPage>
    {
        private readonly string webUrl;

        internal PublishingPageCollection(string webUrl)
        {
            this.webUrl = webUrl;
        }

        /// <summary>The page at this full url, or null when there is none.</summary>
        public new PublishingPage this[string url] => TryGetValue(url, out PublishingPage page) ? page : null;

        /// <summary>Adds a page to the web's Pages library.</summary>
        public PublishingPage Add(string name)
        {
            PublishingPage page = new PublishingPage(webUrl + "/Pages/" + name);
            Add(page);
            return page;
        }

        protected override string GetKeyForItem(PublishingPage item) => item.Url;
    }

    public class PublishingPage
    {
        internal PublishingPage(string url)
        {
            Url = url;
        }

        public string Url { get; }
        // A new page is in both navigations.
        public bool IncludeInCurrentNavigation { get; set; } = true;
        public bool IncludeInGlobalNavigation { get; set; } = true;
    }
}
