// Stand-in for SharePoint's object model (Microsoft.SharePoint.Publishing): only the members that the
// feature receivers call, plus what a host needs to give a web its pages. It is not SharePoint; see README.md.
using System.Collections.Generic;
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

        /// <summary>Copies of the web's saved pages: a change to one is kept only once it is updated.</summary>
        public PublishingPageCollection GetPublishingPages() => new PublishingPageCollection(Url, web.PublishingPages ??= new List<PublishingPage>());
    }

    public class PublishingPageCollection : KeyedCollection<string, PublishingPage>
    {
        private readonly string webUrl;
        private readonly List<PublishingPage> saved;

        internal PublishingPageCollection(string webUrl, List<PublishingPage> saved)
        {
            this.webUrl = webUrl;
            this.saved = saved;
            saved.ForEach(page => Add(new PublishingPage(page)));
        }

        /// <summary>The page at this full url, or null when there is none.</summary>
        public new PublishingPage this[string url] => TryGetValue(url, out PublishingPage page) ? page : null;

        /// <summary>Adds a page to the web's Pages library.</summary>
        public PublishingPage Add(string name)
        {
            PublishingPage page = new PublishingPage(webUrl + "/Pages/" + name);
            saved.Add(page);
            page = new PublishingPage(page);
            Add(page);
            return page;
        }

        protected override string GetKeyForItem(PublishingPage item) => item.Url;
    }

    public class PublishingPage
    {
        private readonly PublishingPage saved;

        internal PublishingPage(string url)
        {
            Url = url;
        }

        /// <summary>A copy of a saved page, which Update writes back to.</summary>
        internal PublishingPage(PublishingPage saved)
        {
            this.saved = saved;
            Url = saved.Url;
            IncludeInCurrentNavigation = saved.IncludeInCurrentNavigation;
            IncludeInGlobalNavigation = saved.IncludeInGlobalNavigation;
        }

        public string Url { get; }
        // A new page is in both navigations.
        public bool IncludeInCurrentNavigation { get; set; } = true;
        public bool IncludeInGlobalNavigation { get; set; } = true;

        public void Update()
        {
            saved.IncludeInCurrentNavigation = IncludeInCurrentNavigation;
            saved.IncludeInGlobalNavigation = IncludeInGlobalNavigation;
        }
    }
}
