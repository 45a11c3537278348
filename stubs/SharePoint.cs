// Stand-in for SharePoint's object model (Microsoft.SharePoint): only the members that the feature
// receivers call, plus what a host needs to make a site. It is not SharePoint; see README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.SharePoint.Publishing;

namespace Microsoft.SharePoint
{
    public abstract class SPFeatureReceiver
    {
        public abstract void FeatureActivated(SPFeatureReceiverProperties properties);
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; init; }
    }

    public class SPFeature
    {
        /// <summary>The object the feature is activated on: a web application, a site...</summary>
        public object Parent { get; init; }
    }

    public class SPSite
    {
        private readonly SPWeb rootWeb;

        public SPSite(string url)
        {
            rootWeb = new SPWeb(url);
        }

        /// <summary>The site's root web.</summary>
        public SPWeb OpenWeb() => rootWeb;
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(string url)
        {
            Url = url;
        }

        public string Url { get; }
        public SPListCollection Lists { get; } = new SPListCollection();
        public SPContentTypeCollection AvailableContentTypes { get; } = new SPContentTypeCollection();

        /// <summary>The saved publishing pages; null until the web has any.</summary>
        internal List<PublishingPage> PublishingPages { get; set; }

        /// <summary>The stand-in holds nothing outside memory, so there is nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    public class SPList
    {
        public SPList(string title)
        {
            Title = title;
        }

        public string Title { get; }
        public SPFieldCollection Fields { get; } = new SPFieldCollection();

        /// <summary>The stand-in keeps lists in memory only, so there is nothing to write back.</summary>
        public void Update()
        {
        }
    }

    public class SPContentType
    {
        public SPContentType(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public SPFieldCollection Fields { get; } = new SPFieldCollection();
    }

    public class SPField
    {
        public SPField(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }

    // Looking up a title that is not there throws, and so does adding one twice.
    public class SPListCollection : KeyedCollection<string, SPList>
    {
        protected override string GetKeyForItem(SPList item) => item.Title;
    }

    public class SPContentTypeCollection : KeyedCollection<string, SPContentType>
    {
        protected override string GetKeyForItem(SPContentType item) => item.Name;
    }

    public class SPFieldCollection : KeyedCollection<string, SPField>
    {
        public bool ContainsField(string title) => Contains(title);

        protected override string GetKeyForItem(SPField item) => item.Title;
    }
}

// The receivers import these namespaces but call nothing in them.
namespace Microsoft.SharePoint.Workflow
{
    internal class Placeholder
    {
    }
}

namespace Microsoft.SharePoint.Security
{
    internal class Placeholder
    {
    }
}

namespace Microsoft.SharePoint.Navigation
{
    internal class Placeholder
    {
    }
}
