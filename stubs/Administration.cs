// Stand-in for SharePoint's object model (Microsoft.SharePoint.Administration): only the members that
// the feature receivers call, plus what a host needs to make a web application on a web.config file.
// It is not SharePoint; see README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace Microsoft.SharePoint.Administration
{
    public class SPWebConfigModification
    {
        public enum SPWebConfigModificationType
        {
            EnsureChildNode
        }

        /// <summary>XPath of the node that the modification works under.</summary>
        public string Path { get; set; }
        /// <summary>XPath, relative to Path, of the node that the modification ensures.</summary>
        public string Name { get; set; }
        public string Value { get; set; }
        public string Owner { get; set; }
        public uint Sequence { get; set; }
        public SPWebConfigModificationType Type { get; set; }
    }

    public class SPWebApplication
    {
        private readonly string webConfigPath;
        private List<SPWebConfigModification> persisted = new List<SPWebConfigModification>();

        /// <summary>Makes a web application on a web.config file and lists it with webService.</summary>
        public SPWebApplication(SPWebService webService, string webConfigPath, bool isAdministrationWebApplication)
        {
            this.webConfigPath = webConfigPath;
            IsAdministrationWebApplication = isAdministrationWebApplication;
            WebService = webService;
            webService.WebApplications.Add(Id, this);
        }

        public Guid Id { get; } = Guid.NewGuid();
        public bool IsAdministrationWebApplication { get; }
        public SPWebService WebService { get; }
        public Collection<SPWebConfigModification> WebConfigModifications { get; } = new Collection<SPWebConfigModification>();

        /// <summary>Persists the modifications added so far; only persisted ones are applied.</summary>
        public void Update()
        {
            persisted = new List<SPWebConfigModification>(WebConfigModifications);
        }

        internal void ApplyWebConfigModifications()
        {
            XmlDocument config = new XmlDocument();
            config.Load(webConfigPath);
            foreach (SPWebConfigModification modification in persisted)
            {
                XmlNode node = config.SelectSingleNode(modification.Path);
                if (node.SelectSingleNode(modification.Name) == null)
                {
                    // Parsed inside an element of the node's namespace, so the new child is in it too.
                    XmlDocument child = new XmlDocument();
                    child.LoadXml("<child xmlns='" + node.NamespaceURI + "'>" + modification.Value + "</child>");
                    node.AppendChild(config.ImportNode(child.DocumentElement.FirstChild, true));
                }
            }
            config.Save(webConfigPath);
        }
    }

    public class SPWebService
    {
        private SPWebService()
        {
        }

        public static SPWebService ContentService { get; } = new SPWebService();

        public Dictionary<Guid, SPWebApplication> WebApplications { get; } = new Dictionary<Guid, SPWebApplication>();

        /// <summary>Writes each web application's persisted modifications into its web.config.</summary>
        public void ApplyWebConfigModifications()
        {
            foreach (SPWebApplication webApplication in WebApplications.Values)
            {
                webApplication.ApplyWebConfigModifications();
            }
        }
    }
}
