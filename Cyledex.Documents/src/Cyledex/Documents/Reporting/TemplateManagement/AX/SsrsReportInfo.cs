/*
 * Holds the identifiers and ER metadata for one SSRS report as a read-only record: the report and
 * group ids, the provider class name, GUID and name pairs for the ER model mapping, data model and
 * solution, and the data source type. Only the constructor assigns the properties, and their
 * setters are private, so the values stay fixed after construction.
 */
namespace Cyledex.Documents.Reporting.TemplateManagement.AX
{
    internal class SsrsReportInfo
    {
        public string ReportId { get; private set; }
        public string ReportGroupId { get; private set; }
        public string DataSourceProviderClassName { get; private set; }
        public string ErModelMappingGuid { get; private set; }
        public string ErModelMappingName { get; private set; }
        public string ErDataModelGuid { get; private set; }
        public string ErDataModelName { get; private set; }
        public string ErSolutionGuid { get; private set; }
        public string ErSolutionName { get; private set; }
        public AxDataSourceType DataSourceType { get; private set; }

        /// <summary>
        /// Stores each argument exactly as given, with no checks, so null or empty strings pass
        /// straight through.
        /// </summary>
        public SsrsReportInfo(
            string reportId,
            string reportGroupId,
            string dataSourceProviderClassName,
            string erModelMappingGuid,
            string erModelMappingName,
            string erDataModelGuid,
            string erDataModelName,
            string erSolutionGuid,
            string erSolutionName,
            AxDataSourceType dataSourceType)
        {
            ReportId = reportId;
            ReportGroupId = reportGroupId;
            DataSourceProviderClassName = dataSourceProviderClassName;
            ErModelMappingGuid = erModelMappingGuid;
            ErModelMappingName = erModelMappingName;
            ErDataModelGuid = erDataModelGuid;
            ErDataModelName = erDataModelName;
            ErSolutionGuid = erSolutionGuid;
            ErSolutionName = erSolutionName;
            DataSourceType = dataSourceType;
        }
    }
}
