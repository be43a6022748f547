using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Cyledex.AX.Reporting;

namespace Cyledex.AX.Services.Documents
{
    /// <summary>
    /// A data source package (the X++ side's report data) as the engines read it: its data sections,
    /// each named by its dsp:type, with the data and the XML schema of the data.
    /// </summary>
    internal sealed class DataSourcePackageXml
    {
        private const string Dsp = ReportEngineHelper.XN.dsp._;

        public DataSourcePackageXml(string ddspXml)
        {
            Document.LoadXml(ddspXml);
        }

        public XmlDocument Document { get; } = new XmlDocument();

        public IEnumerable<XmlElement> Sections => Document.GetElementsByTagName("dataSection", Dsp).OfType<XmlElement>();

        public static string SectionName(XmlElement section) => section.GetAttribute("type", Dsp);

        /// <summary>
        /// The root element of the section's data, in a document of its own so that absolute paths
        /// start at it; null when there is no such section or data.
        /// </summary>
        public XmlElement GetData(string sectionName)
        {
            XmlElement data = Child(Section(sectionName), "data");
            if (data == null)
                return null;
            var document = new XmlDocument();
            return (XmlElement)document.AppendChild(document.ImportNode(data, true));
        }

        /// <summary>The xs:schema element of the section, or null.</summary>
        public XmlElement GetSchema(string sectionName) => Child(Section(sectionName), "schema");

        /// <summary>
        /// Whether the data of every section that has a schema conforms to it.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            foreach (XmlElement section in Sections)
            {
                XmlElement schema = Child(section, "schema"), data = Child(section, "data");
                if (schema == null || data == null)
                    continue;
                var document = new XmlDocument();
                document.Schemas.Add(XmlSchema.Read(new XmlNodeReader(schema), null));
                document.LoadXml(data.OuterXml);
                document.Validate((sender, e) => valid = false);
            }
            return valid;
        }

        private XmlElement Section(string sectionName) => Sections.FirstOrDefault(s => SectionName(s) == sectionName);

        private static XmlElement Child(XmlElement section, string name) => section?[name, Dsp]?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
    }
}
