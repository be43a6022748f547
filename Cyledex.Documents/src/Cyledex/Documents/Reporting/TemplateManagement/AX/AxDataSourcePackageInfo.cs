/*
 * Reads the SSRS report settings of a data source package from project XML.
 * DeserializeFromProjectData finds an ssrsReportInfo element under the given package element by
 * XPath, reads ten of its attributes and stores them in a new SsrsReportInfo, with a data source
 * type derived from one of them. Callers must run that method before SsrsReportInfo holds
 * anything.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Documents.Reporting.Resources;
using Cyledex.Xml;
using Cyledex.Xml.Helpers;

namespace Cyledex.Documents.Reporting.TemplateManagement.AX
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly.
    /// </summary>
    class AxDataSourcePackageInfo
    {
        public AxDataSourcePackageInfo()
        {
        }

        /// <summary>
        /// The private setter means only code in this class assigns it, and here that is
        /// DeserializeFromProjectData, which replaces any earlier value.
        /// </summary>
        public SsrsReportInfo SsrsReportInfo { get; private set; }

        /// <summary>
        /// If no ssrsReportInfo element is present, SsrsReportInfo is left unchanged, which is null
        /// on a new instance.
        /// </summary>
        internal void DeserializeFromProjectData(System.Xml.Linq.XElement dataSourcePackageXElement, System.Xml.XmlNamespaceManager xmlNamespaceManager)
        {
            // XPathSelectElement returns the first match or null, so with several ssrsReportInfo
            // elements only the first is used. The namespace manager must map the prefix that the
            // XPath name uses.
            XElement ssrsReportInfoXElement = dataSourcePackageXElement.XPathSelectElement(XN.AxXmlNames.ssrsReportInfo.XPathName(xmlNamespaceManager), xmlNamespaceManager);
            if (ssrsReportInfoXElement != null)
            {
                // Nine of these strings go straight to the SsrsReportInfo constructor in the order
                // read. They all share one type, so swapping two positions would still compile.
                string reportId = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._reportId);
                string reportGroupId = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._reportGroupId);
                string dataSourceProviderClassName = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._dataSourceProviderClassName);
                string erModelMappingGuid = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._erModelMappingGuid);
                string erModelMappingName = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._erModelMappingName);
                string erDataModelGuid = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._erDataModelGuid);
                string erDataModelName = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._erDataModelName);
                string erSolutionGuid = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._erSolutionGuid);
                string erSolutionName = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._erSolutionName);
                string dataSourceType = XmlBuilder.GetAttributeValue(ssrsReportInfoXElement, XN.AxXmlNames._dataSourceType);
                // Only an exact, case-sensitive ordinal match with
                // Constants.AxDataSourceProcessingForms selects ProcessingForms. A missing
                // attribute or any other value is treated as Ssrs.
                AxDataSourceType axDataSourceType =
                dataSourceType != null && dataSourceType.Equals(Constants.AxDataSourceProcessingForms)
                    ? AxDataSourceType.ProcessingForms
                    : AxDataSourceType.Ssrs;

                // Every attribute is passed through as read, and no value is checked or parsed
                // here.
                this.SsrsReportInfo = new SsrsReportInfo(reportId, reportGroupId, dataSourceProviderClassName,
                                                         erModelMappingGuid, erModelMappingName, erDataModelGuid,
                                                         erDataModelName, erSolutionGuid, erSolutionName, axDataSourceType);
            }
        }
    }
}
