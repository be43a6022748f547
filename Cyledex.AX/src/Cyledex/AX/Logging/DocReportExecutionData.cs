/*
 * Collects the identifiers of one report run along with a string property bag and a numeric
 * measurement bag. It flattens them into separate string and double dictionaries supplied by the
 * caller. Both bags are created in the constructor and exposed only through getters, so callers
 * fill them in place and cannot swap them.
 */
using System.Collections.Generic;

namespace Cyledex.AX.Logging
{
    /// <summary>
    /// Reoprt execution data on report generation
    /// </summary>
    public class DocReportExecutionData
    {
        private string executionId;
        private string reportId;
        private string reportRunId;
        private string templateId;
        private DocEventTelemetryProperties customData;
        private DocMeasurementTelemetryProperties measurementData;

        /// <summary>
        /// Both bags must exist before AddToProperties or AddToMeasurements runs. Those methods
        /// call GetProperties on them without a null check on the bag itself.
        /// </summary>
        public DocReportExecutionData()
        {
            SetCustomData(new DocEventTelemetryProperties()); // this sets the customData variable
            SetMeasurementData(new DocMeasurementTelemetryProperties()); // this sets the measurementData variable
        }

        public string ExecutionId
        {
            get => executionId;
            set => executionId = value;
        }

        public string ReportId
        {
            get => reportId;
            set => reportId = value;
        }

        public string ReportRunId
        {
            get => reportRunId;
            set => reportRunId = value;
        }

        public string TemplateId
        {
            get => templateId;
            set => templateId = value;
        }

        public DocEventTelemetryProperties CustomData
        {
            get => customData;
        }

        private void SetCustomData(DocEventTelemetryProperties value)
        {
            customData = value;
        }

        public DocMeasurementTelemetryProperties MeasurementData
        {
            get => measurementData;
        }

        private void SetMeasurementData(DocMeasurementTelemetryProperties value)
        {
            measurementData = value;
        }

        internal void AddToProperties(IDictionary<string, string> target)
        {
            // The four identifier keys are always written, even when their values are null. With a
            // Dictionary target, a custom entry that reuses one of these names throws on Add after
            // the identifiers are already in place.
            target.Add("ExecutionId", ExecutionId);
            target.Add("ReportId", ReportId);
            target.Add("ReportRunId", ReportRunId);
            target.Add("TemplateId", TemplateId);

            if (CustomData.GetProperties()?.Count > 0)
                foreach (KeyValuePair<string, string> item in CustomData.GetProperties())
                    target.Add(item.Key, item.Value);
        }

        /// <summary>
        /// Measurements go to their own double dictionary. Nothing is written when the bag is
        /// empty, and with a Dictionary target a key already present throws.
        /// </summary>
        internal void AddToMeasurements(IDictionary<string, double> target)
        {
            if (MeasurementData.GetProperties()?.Count > 0)
                foreach (KeyValuePair<string, double> item in MeasurementData.GetProperties())
                    target.Add(item.Key, item.Value);
        }
    }
}
