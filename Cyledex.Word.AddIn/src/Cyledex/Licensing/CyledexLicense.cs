/*
 * Wraps a parsed license XML document, or an evaluation state with no document, as a License. The
 * constructor reads customer and subscription values from namespaced elements into read-only
 * properties. LicenseKey and DaysToExpire are derived from that state when read.
 * IsTypeOfCyledexLicense is independent of any instance: it loads a file and validates it against
 * two schemas embedded in the assembly, and it returns false instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace Cyledex.Licensing
{
    internal class CyledexLicense : License
    {
        private XmlDocument _licenseXml;

        public CyledexLicense(XmlDocument license, bool isEvaluationCopy, DateTime? expirationDate)
        {
            _licenseXml = license;
            // An evaluation copy must carry an expiration date. A licensed copy may leave it null.
            if (isEvaluationCopy && !expirationDate.HasValue)
                throw new Exception("Internal error: expiration date cannot be null.");

            IsEvaluationCopy = isEvaluationCopy;
            ExpirationDate = expirationDate;

            // With no XML, all customer and subscription properties stay null.
            if(_licenseXml != null)
            {
                // Every XPath below uses the cyledexlic prefix, so the prefix must be bound to the
                // license namespace URI before those queries run.
                var manager = new XmlNamespaceManager(license.NameTable);
                manager.AddNamespace("cyledexlic", "http://cyledex.com/license.xsd");

                XmlElement element = (XmlElement) license.SelectSingleNode("cyledexlic:license/cyledexlic:customer/cyledexlic:customer_identification_number", manager);
                // These elements are read as required text nodes. Only customer_additional_data
                // below also accepts an element with no content.
                CustomerIdentificationNumber = ((XmlText) element.FirstChild).Value;

                element = (XmlElement) license.SelectSingleNode("cyledexlic:license/cyledexlic:customer/cyledexlic:customer_name", manager);
                CustomerName = ((XmlText) element.FirstChild).Value;

                element = (XmlElement) license.SelectSingleNode("cyledexlic:license/cyledexlic:customer/cyledexlic:customer_additional_data", manager);
                // An empty customer_additional_data element has no child node, so it yields
                // string.Empty.
                CustomerAdditionalData = element.FirstChild == null ? string.Empty : ((XmlText) element.FirstChild).Value;

                element = (XmlElement) license.SelectSingleNode("cyledexlic:license/cyledexlic:license_released_date", manager);
                // The three dates are parsed from element text with DateTime.Parse.
                LicenseReleasedDate = DateTime.Parse(((XmlText) element.FirstChild).Value);

                element = (XmlElement) license.SelectSingleNode("cyledexlic:license/cyledexlic:subscription_start_date", manager);
                SubscriptionStartDate = DateTime.Parse(((XmlText)element.FirstChild).Value);

                element = (XmlElement) license.SelectSingleNode("cyledexlic:license/cyledexlic:subscription_end_date", manager);
                SubscriptionEndDate = DateTime.Parse(((XmlText)element.FirstChild).Value);

            }
        }

        public string CustomerIdentificationNumber { get; private set; }

        public string CustomerName { get; private set; }

        public string CustomerAdditionalData { get; private set; }
        
        public DateTime? LicenseReleasedDate { get; private set; }

        public DateTime? SubscriptionStartDate { get; private set; }

        public DateTime? SubscriptionEndDate { get; private set; }

        public override string LicenseKey
        {
            get
            {
                // if no license is defined, this is evaluation copy and _licence is null
                return _licenseXml != null ? _licenseXml.OuterXml : "Evaluation copy.";
            }
        }

        public bool IsEvaluationCopy { get; private set; }

        public DateTime? ExpirationDate { get; private set; }

        /// <summary>
        /// Ceiling counts a partial day as a whole one. Expiring in 2.5 days gives 3, expiring 0.2
        /// days ago gives 0, and expiring 1.5 days ago gives -1.
        /// </summary>
        public int? DaysToExpire
        {
            get
            {
                if (!ExpirationDate.HasValue)
                    return null;

                return (int) Math.Ceiling((ExpirationDate.Value - DateTime.Now).TotalDays);
            }
        }

        public static bool IsTypeOfCyledexLicense(string filePath)
        {
            XmlDocument document;

            try
            {
                var result = true;
                document = new XmlDocument();
                // With no resolver, loading does not fetch external resources referenced by the
                // file.
                document.XmlResolver = null;
                document.Load(filePath);

                Assembly asm = Assembly.GetExecutingAssembly();
                // Both schemas come from manifest resources named after the assembly. Validate
                // checks against the whole schema set, so both must be added before it runs.
                document.Schemas.Add(null, XmlReader.Create(asm.GetManifestResourceStream(asm.GetName().Name + ".Licensing.license.xsd")));
                document.Schemas.Add(null, XmlReader.Create(asm.GetManifestResourceStream(asm.GetName().Name + ".Licensing.xmldsig-core-schema.xsd")));
                try
                {
                    // With a null handler, a schema violation throws. The inner catch turns that
                    // into false.
                    document.Validate(null);
                }
                catch
                {
                    result = false;
                }

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Nothing to release: the class holds only managed data.
        /// </summary>
        public override void Dispose()
        {

        }
    }
}
