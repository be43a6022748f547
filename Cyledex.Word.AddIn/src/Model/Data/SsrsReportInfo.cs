/*
 * Holds the identifiers and names that describe one report: the report and its group, a provider
 * class name, GUID and name pairs for an ER model mapping, data model and solution, and a data
 * source type. The constructor copies each argument into a property whose setter is private, so
 * values are fixed once built. Nothing is validated: null or empty strings are stored as given.
 */
namespace Cyledex.Word.AddIn.Model.Data
{
    internal class SsrsReportInfo
    {
        public SsrsReportInfo(string reportId, string reportGroupId, string dataSourceProviderClassName, 
            string erModelMappingGuid, string erModelMappingName, string erDataModelGuid, string erDataModelName,
            string erSolutionGuid, string erSolutionName, AxDataSourceType dataSourceType)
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

        /// <summary>
        /// All ten properties are read-only outside the class, and nothing in it changes them after
        /// the constructor.
        /// </summary>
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
    }
}
