/*
 * Parses a semicolon-separated list of name=value pairs, such as "ReportId=R1; LanguageId=en-us",
 * into read-only string properties. All parsing happens in the constructor, which routes each
 * known label to a private setter. After construction nothing changes the values. A null or empty
 * tag string leaves every property null.
 */
using System;

namespace Cyledex.AX.Reporting
{
    public class TemplateResourceTag
    {
        public TemplateResourceTag(string tagString)
        {
            // A whitespace-only string is not empty. It splits into one record without '=' and
            // therefore throws.
            if (!string.IsNullOrEmpty(tagString))
            {
                // RemoveEmptyEntries drops empty records, so trailing or doubled separators such
                // as "ReportId=R1;;" are accepted.
                string[] resourceTagParts = tagString.Split(new[] { ';' },
                    StringSplitOptions.RemoveEmptyEntries);
                foreach (string record in resourceTagParts)
                {
                    // With no limit on the split, "DSP=a=b" gives three parts and throws, while
                    // "ReportId=" gives two parts with an empty value.
                    string[] nameValue = record.Split(new[] { '=' }, StringSplitOptions.None);
                    if (nameValue.Length != 2)
                    {
                        throw new Exception(string.Format(
                            "Report resource tag '{0}' has invalid format.", tagString));
                    }
                    // Trimming allows spaces around names and values, but the label match below is
                    // case-sensitive, so "reportid=R1" throws.
                    string label = nameValue[0].Trim();
                    string value = nameValue[1].Trim();

                    // A repeated label is not rejected; the later record overwrites the earlier
                    // one, so "ReportId=A;ReportId=B" yields "B".
                    switch (label)
                    {
                        case "ReportId":
                            // Empty values are stored as null, so "ReportId=", "ReportId=  " and
                            // an absent ReportId all read back as null.
                            SetReportId(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "ReportGroupId":
                            SetReportGroupId(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "DSP":
                            SetDspClassName(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "TemplateId":
                            SetTemplateId(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "LanguageId":
                            SetLanguageId(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "CompanyId":
                            SetCompanyId(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "SkipLoadSystem":
                            SetSkipLoadSystem(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        case "NextGen":
                            SetNextGen(string.IsNullOrEmpty(value) ? null : value);
                            break;
                        // An unknown label rejects the whole tag instead of being skipped.
                        default:
                            throw new Exception(string.Format("Property '{0}' is not defined", label));
                    }
                }
            }
        }

        public string ReportId
        {
            get { return _reportId; }
        }

        private void SetReportId(string value)
        {
            _reportId = value;
        }

        public string ReportGroupId
        {
            get { return _reportGroupId; }
        }

        private void SetReportGroupId(string value)
        {
            _reportGroupId = value;
        }

        public string DspClassName
        {
            get { return _dspClassName; }
        }

        private void SetDspClassName(string value)
        {
            _dspClassName = value;
        }

        public string TemplateId
        {
            get { return _templateId; }
        }

        private void SetTemplateId(string value)
        {
            _templateId = value;
        }

        public string LanguageId
        {
            get { return _languageId; }
        }

        private void SetLanguageId(string value)
        {
            _languageId = value;
        }

        public string CompanyId
        {
            get { return _companyId; }
        }

        private void SetCompanyId(string value)
        {
            _companyId = value;
        }

        /// <summary>
        /// SkipLoadSystem and NextGen keep the raw text; no boolean parsing or validation happens
        /// in this class.
        /// </summary>
        public string SkipLoadSystem
        {
            get { return _skipLoadSystem; }
        }

        private void SetSkipLoadSystem(string value)
        {
            _skipLoadSystem = value;
        }

        public string NextGen
        {
            get { return _nextGen; }
        }

        private void SetNextGen(string value)
        {
            _nextGen = value;
        }

        #region Private members

        /// <summary>
        /// These fields are written only by the private setters, and those setters are called only
        /// from the constructor.
        /// </summary>
        private string _reportId;
        private string _reportGroupId;
        private string _dspClassName;
        private string _templateId;
        private string _languageId;
        private string _companyId;
        private string _skipLoadSystem;
        private string _nextGen;

        #endregion
    }
}
