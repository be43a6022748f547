/*
 * Tells whether a document stream is a Cyledex AX template and extracts its report and ER
 * metadata. Every public overload funnels into the ten-output IsTemplateDocument, which calls
 * IsTemplateDocumentInternal. That method opens the stream through
 * EngineTypeResolver.OpenForInspection, wraps the selected stream in a BinaryPayload and asks
 * DocumentsServiceGateway.InspectTemplate for a TemplateDocumentInfoDto. Both services are looked
 * up through Bootstrapper on each property access rather than stored. The shorter overloads
 * discard the outputs they do not need, and the ER-flag overloads compare DataSourceType with
 * DATASOURCETYPE_ERDATAMODEL.
 */
using System;
using System.IO;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Documents;
using Cyledex.IsolatedServices.Buffers;
using FileFormatException = System.IO.FileFormatException;

namespace Cyledex.AX.Reporting.TemplateManagement
{
    public static class TemplateHelper
    {
        /// <summary>
        /// DataSourceType values reported for a template. DATASOURCETYPE_ERDATAMODEL is what the
        /// overloads below treat as ER-based.
        /// </summary>
        public const string DATASOURCETYPE_SSRS = "SSRS";
        public const string DATASOURCETYPE_ERDATAMODEL = "ERDataModel";

        private static DocumentsServiceGateway Dsvc
        {
            get { return Bootstrapper.GetService<DocumentsServiceGateway>(); }
        }

        private static EngineTypeResolver Resolver
        {
            get { return Bootstrapper.GetService<EngineTypeResolver>(); }
        }

        public static bool IsTemplateDocument(Stream documentStream, out string reportId, out string reportGroupId,
            out string dataSourceProviderClassName, out string erModelMappingGuid, out string erModelMappingName,
            out string erDataModelGuid, out string erDataModelName, out string erSolutionGuid, out string erSolutionName,
            out string dataSourceType)
        {
            // Every output is cleared first, so a non-template document returns false with all ten
            // values null.
            reportId = null;
            reportGroupId = null;
            dataSourceProviderClassName = null;
            erModelMappingGuid = null;
            erModelMappingName = null;
            erDataModelGuid = null;
            erDataModelName = null;
            erSolutionGuid = null;
            erSolutionName = null;
            dataSourceType = null;

            // Inspection errors propagate; a TemplateFileFormatException arrives here already
            // rethrown as FileFormatException.
            TemplateDocumentInfoDto info = IsTemplateDocumentInternal(documentStream);
            if (!info.IsCyledexAXTemplate)
            {
                return false;
            }

            reportId = info.ReportId;
            reportGroupId = info.ReportGroupId;
            dataSourceProviderClassName = info.DataSourceProviderClassName;
            erModelMappingGuid = info.ErModelMappingGuid;
            erModelMappingName = info.ErModelMappingName;
            erDataModelGuid = info.ErDataModelGuid;
            erDataModelName = info.ErDataModelName;
            erSolutionGuid = info.ErSolutionGuid;
            erSolutionName = info.ErSolutionName;

            // A template with a ReportId but no DataSourceType throws. A template with neither
            // still returns true, with dataSourceType left null.
            dataSourceType = info.DataSourceType;
            if (dataSourceType == null && info.ReportId != null)
            {
                throw new Exception(string.Format(
                    "Unsupported DataSourceType returned from isolated domain for report '{0}'.",
                    info.ReportId));
            }

            return true;
        }

        public static bool IsTemplateDocument(Stream documentStream)
        {
            return IsTemplateDocument(documentStream, out _, out _, out _, out _,
                out _, out _, out _, out _, out _, out _);
        }

        public static bool IsTemplateDocument(Stream documentStream, out string reportId)
        {
            return IsTemplateDocument(documentStream, out reportId, out _, out _, out _,
                out _, out _, out _, out _, out _, out _);
        }

        public static bool IsTemplateDocument(Stream documentStream, out string reportId,
            out string dataSourceProviderClassName, out bool isTemplateErBased, out string erModelMappingGuid)
        {
            string dsType;

            var res = IsTemplateDocument(documentStream, out reportId, out _, out dataSourceProviderClassName,
                out erModelMappingGuid, out _, out _, out _, out _, out _, out dsType);
            // For a non-template document dsType stays null, so isTemplateErBased is false while
            // the method still returns false.
            isTemplateErBased = dsType == DATASOURCETYPE_ERDATAMODEL;
            return res;
        }

        public static bool IsTemplateDocumentERBased(Stream documentStream)
        {
            string dsType;

            // The bool result is ignored, so a non-template document gives false here. The call
            // can still throw for unreadable or inconsistent templates.
            IsTemplateDocument(documentStream, out _, out _, out _,
                out _, out _, out _, out _, out _, out _, out dsType);
            return dsType == DATASOURCETYPE_ERDATAMODEL;
        }

        private static TemplateDocumentInfoDto IsTemplateDocumentInternal(Stream documentStream)
        {
            try
            {
                // Nested usings dispose the payload before the selection, so selection.Stream
                // stays valid until InspectTemplate has finished with it.
                using (EngineSelection selection = Resolver.OpenForInspection(documentStream))
                using (BinaryPayload part = BinaryPayload.FromStream(selection.Stream, AccessPattern.Sequential))
                {
                    return Dsvc.InspectTemplate(selection.Engine, part);
                }
            }
            catch (TemplateFileFormatException exception)
            {
                // The original exception is kept as the inner exception of the
                // System.IO.FileFormatException. Every other exception type passes through
                // unchanged.
                throw new FileFormatException(exception.Message, exception);
            }
        }
    }
}
