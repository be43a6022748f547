namespace Cyledex.DynamicsAx
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Linq;

    /// <summary>
    /// A package that combines all data passed to the data source extension. The data is obtained from various Dynamics AX data sources.
    /// </summary>
    internal class DataSourcePackage
    {
        private readonly XElement _parametersDataSection;
        private readonly XElement _mainDataSection;
        private readonly XElement _generalDataSection;
        private readonly CultureInfo _reportCulture;
        /// <summary>
        /// Keyed by label code with the default ordinal, case-sensitive string comparison, so
        /// lookups must match the code exactly.
        /// </summary>
        private Dictionary<string, Label> _labelCodeToLabelTextMappings;
        private readonly bool _dontReportMissingLabels;

        /// <summary>
        /// Initializes a new instance of <see cref="DataSourcePackage"/>.
        /// </summary>
        /// <param name="parametersDataSection">The XML query parameters section. </param>  
        /// <param name="mainDataSection">The root XML data section. </param>  
        /// <param name="generalDataSection">The General root XML data section. </param>  
        /// <param name="reportCulture">The report culture. </param>  
        /// <param name="labels">The list of labels used in the report. </param>  
        public DataSourcePackage(
            XElement parametersDataSection,
            XElement mainDataSection,
            XElement generalDataSection,
            CultureInfo reportCulture,
            IEnumerable<Label> labels
            ) : this(parametersDataSection, mainDataSection, generalDataSection, reportCulture, labels, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DataSourcePackage"/>.
        /// </summary>
        /// <param name="parametersDataSection">The XML query parameters section. </param>  
        /// <param name="mainDataSection">The root XML data section. </param>  
        /// <param name="generalDataSection">The General root XML data section. </param>  
        /// <param name="reportCulture">The report culture. </param>  
        /// <param name="labels">The list of labels used in the report. </param> 
        /// <param name="dontReportMissingLabels">Specifies that non-existing labels should not be reported as errors. </param>
        public DataSourcePackage(
            XElement parametersDataSection,
            XElement mainDataSection,
            XElement generalDataSection,
            CultureInfo reportCulture,
            IEnumerable<Label> labels,
            bool dontReportMissingLabels)
        {
            _parametersDataSection = parametersDataSection;

            _mainDataSection = mainDataSection;

            _generalDataSection = generalDataSection;

            _reportCulture = reportCulture;

            _dontReportMissingLabels = dontReportMissingLabels;

            _labelCodeToLabelTextMappings = new Dictionary<string, Label>();

            // A null labels sequence throws NullReferenceException here, and a label with a null
            // Code makes ContainsKey throw ArgumentNullException.
            foreach (var label in labels)
            {
                // For duplicate codes the first label in the sequence is kept and later ones are
                // skipped, so Add never throws for a repeated key.
                if (!_labelCodeToLabelTextMappings.ContainsKey(label.Code))
                    _labelCodeToLabelTextMappings.Add(label.Code, label);
            }
        }

        /// <summary>
        /// The XME parameters query data section.
        /// </summary>
        public XElement ParametersDataSection
        {
            get { return _parametersDataSection; }
        }

        /// <summary>
        /// The main data section.
        /// </summary>
        public XElement MainDataSection
        {
            get { return _mainDataSection; }
        }

        /// <summary>
        /// The general data section.
        /// </summary>
        public XElement GeneralDataSection
        {
            get { return _generalDataSection; }
        }

        /// <summary>
        /// The report culture. Identified based on the language.
        /// </summary>
        public CultureInfo ReportCulture
        {
            get { return _reportCulture; }
        }

        /// <summary>
        /// Specifies whether non-existing labels should be reported as an error.
        /// </summary>
        public bool DontReportMissingLabels
        {
            get { return _dontReportMissingLabels; }
        }

        /// <summary>
        /// Attempts to find a label with the specified label code.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        public bool TryGetLabel(string code, out Label label)
        {
            // Null or empty codes are answered as not found here, because Dictionary.TryGetValue
            // would throw ArgumentNullException on a null key.
            if (string.IsNullOrEmpty(code))
            {
                label = null;
                return false;
            }

            return _labelCodeToLabelTextMappings.TryGetValue(code, out label);
        }
    }
}
