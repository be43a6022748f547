using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace Cyledex.Licensing
{

    /// <summary>
    /// Represents a license for the Cyledex Rendering Service.
    /// </summary>
    public class CyledexDrsWordLicense : CyledexLicense
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        public CyledexDrsWordLicense() : base(string.Empty, string.Empty, string.Empty, DateTime.Now, DateTime.Now, DateTime.Now, CyledexLicenseConsts.CyledexProducts.Drs, string.Empty, string.Empty,string.Empty, CyledexLicenseConsts.LicenseDurationTypes.Permanent, null)
        {

        }
    }

    /// <summary>
    /// Represents a license for Cyledex Cloudox.
    /// </summary>
    public class CyledexCloudoxWordLicense : CyledexLicense
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        public CyledexCloudoxWordLicense()
            : base(string.Empty, string.Empty, string.Empty, DateTime.Now, DateTime.Now, DateTime.Now, CyledexLicenseConsts.CyledexProducts.Cloudox, string.Empty, string.Empty, string.Empty, CyledexLicenseConsts.LicenseDurationTypes.Permanent, null)
        {

        }
    }

    /// <summary>
    /// Represents a Cyledex license.
    /// </summary>
    public abstract class CyledexLicense : License
    {

        private XmlDocument _licenseXml;
        
        #region Properties

        private string _customerIdentificationNumber;
        /// <summary>
        /// The licensed customer identification number.
        /// </summary>
        public string CustomerIdentificationNumber { 
            get 
            { 
                return _customerIdentificationNumber;
            }
            private set
            {
                _customerIdentificationNumber = value;
            }
        }

        private string _customerName;
        /// <summary>
        /// The name of the licensed customer.
        /// </summary>
        public string CustomerName { 
            get 
            { 
                return _customerName;
            }
            private set
            {
                _customerName = value;
            }
        }

        private string _customerAdditionalData;
        /// <summary>
        /// The optional additional information about the licensed customer.
        /// </summary>
        public string CustomerAdditionalData { 
            get 
            {
                return _customerAdditionalData;
            }
            private set
            {
                _customerAdditionalData = value;
            }
        }

        private DateTime? _licenseReleasedDate;
        public DateTime? LicenseReleasedDate
        {
            get
            {
                return _licenseReleasedDate;
            }
            private set
            {
                _licenseReleasedDate = value;
            }
        }

        private DateTime? _subscriptionStartDate;
        /// <summary>
        /// The subscription start date.
        /// </summary>
        public DateTime? SubscriptionStartDate {
            get 
            { 
                return _subscriptionStartDate;
            }
            private set
            {
                _subscriptionStartDate = value;
            }
        }

        private DateTime? _subscriptionEndDate;
        /// <summary>
        /// The subscription end date.
        /// </summary>
        public DateTime? SubscriptionEndDate { 
            get 
            {
                return _subscriptionEndDate;
            }
            private set
            {
                _subscriptionEndDate = value;
            }
        }
        
        /// <summary>
        /// Gets a string containing all properties of the license.
        /// </summary>
        public override string LicenseKey
        {
            get 
            {
                // Without a license document, such as an evaluation with no file, a fixed marker
                // string stands in as the key.
                if (_licenseXml == null)
                    return "Cyledex.LicenseDeveloperImpl";

                return _licenseXml.OuterXml;
            }
        }

        /// <summary>
        /// True if the license is an evaluation license, false otherwise.
        /// </summary>
        public bool IsEvaluationCopy
        {
            get
            {
                // TrialNoLicense is only ever assigned by the no-document constructor, so an
                // evaluation can come from a Trial file or from no file at all.
                return this.LicenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.Trial || LicenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.TrialNoLicense;
            }
        }

        /// <summary>
        /// Gets the number of days left until the license expires, or null if the license does not expire.
        /// </summary>
        public int? DaysToExpire
        {
            get
            {
                // A null expiration date means the license does not expire.
                if (LicenseExpirationDate == null)
                    return null;
                else
                    return (int)Math.Ceiling((LicenseExpirationDate - DateTime.Now).Value.TotalDays);
            }
            
        }

        private string _licenseName;
        public string LicenseName
        {
            get
            {
                return _licenseName;
            }
            set
            {
                _licenseName = value;
            }
        }
        
        private string _licenseCode;
        public string LicenseCode
        {
            get
            {
                return _licenseCode;
            }
            set
            {
                _licenseCode = value;
            }
        }

        private string _licenseVersion;
        public string LicenseVersion
        {
            get
            {
                return _licenseVersion;
            }
            private set
            {
                _licenseVersion = value;
            }
        }

        private CyledexLicenseConsts.LicenseDurationTypes _licenseDurationType;
        public CyledexLicenseConsts.LicenseDurationTypes LicenseDurationType
        {
            get
            {
                return _licenseDurationType;
            }
            private set
            {
                _licenseDurationType = value;
            }
        }

        private CyledexLicenseConsts.CyledexProducts _product;
        public CyledexLicenseConsts.CyledexProducts Product
        {
            get
            {
                return _product;
            }
            set
            {
                _product = value;
            }
        }

        private DateTime? _licenseExpirationDate;
        /// <summary>
        /// The license and subscription expiration date.
        /// </summary>
        public DateTime? LicenseExpirationDate
        {
            get
            {
                return _licenseExpirationDate;
            }
            private set
            {
                _licenseExpirationDate = value;
            }
        }

        #endregion
        
        #region Constructors

        /// <summary>
        /// Instantiates a new <c>CyledexLicense</c> instance with the given license properties.
        /// </summary>
        public CyledexLicense(string customerIdentificationNumber, string customerName, string customerAdditionalData, DateTime licenseReleasedDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate, CyledexLicenseConsts.CyledexProducts product, string licenseVersion, string licenseName, string licenseCode, CyledexLicenseConsts.LicenseDurationTypes licenseDurationType, DateTime? licenseExpirationDate)
        {

            this.CustomerIdentificationNumber = customerIdentificationNumber;
            this.CustomerName = customerName;
            this.CustomerAdditionalData = customerAdditionalData;
            this.LicenseReleasedDate = licenseReleasedDate;
            this.SubscriptionStartDate = subscriptionStartDate;
            this.SubscriptionEndDate = subscriptionEndDate;
            this.Product = product;
            this.LicenseVersion = licenseVersion;
            this.LicenseName = licenseName;
            this.LicenseCode = licenseCode;
            this.LicenseDurationType = licenseDurationType;
            this.LicenseExpirationDate = licenseExpirationDate;
            
        }

        /// <summary>
        /// Instantiates a new <c>CyledexLicense</c> instance.
        /// </summary>
        /// <param name="licenseXml">Instance of the license <c>XmlDocument</c></param>
        /// <param name="expirationDate">If <c>licenseXml is null</c> determines the evaluation period and must be greater or equal to <c>DateTime.Today</c>. This parameter is ignored if licenseXml is not null.</param>
        /// <param name="cyledexProduct">The product the license is expected to be issued for.</param>
        public CyledexLicense(XmlDocument licenseXml, DateTime? expirationDate, CyledexLicenseConsts.CyledexProducts cyledexProduct)
        {
            
            _licenseXml = licenseXml;

            if (_licenseXml == null)
            {
                // An evaluation without an end date is refused, so a no-file license always has an
                // expiration date.
                if (expirationDate == null)
                {
                    throw new Exception("Either license or expiration date has to be provided.");
                }

                this.LicenseExpirationDate = expirationDate;
                this.LicenseVersion = "2.0.0";
                this.LicenseDurationType = CyledexLicenseConsts.LicenseDurationTypes.TrialNoLicense;

                return;
            }

            // Every path below is absolute, rooted at cyledex-license in this namespace. A
            // document using another namespace finds no elements.
            XmlNamespaceManager manager = new XmlNamespaceManager(licenseXml.NameTable);
            manager.AddNamespace("ns1", "http://schemas.cyledex.com/licensing/2014/license-schema");

            // The ID, name, release date and subscription dates are required. If the element is
            // missing or empty, the cast or FirstChild access throws.
            XmlElement customerIdentificationNumberEl =(XmlElement) licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:customer-identification-number", manager);
            this.CustomerIdentificationNumber = ((XmlText)customerIdentificationNumberEl.FirstChild).Value;

            XmlElement customerNameEl = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:customer-name", manager);
            this.CustomerName = ((XmlText)customerNameEl.FirstChild).Value;

            XmlElement customerAdditionalDataEl = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:customer-additional-data", manager);
            // Additional data may be empty. An element with no child yields an empty string
            // instead of an exception.
            this.CustomerAdditionalData = customerAdditionalDataEl.FirstChild == null ? string.Empty : ((XmlText)customerAdditionalDataEl.FirstChild).Value;

            XmlElement licenseReleasedDateEl = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:license-released-date", manager);
            // DateTime.Parse uses the current culture. A date written in another culture's format
            // can fail or be read with day and month swapped.
            this.LicenseReleasedDate = DateTime.Parse(((XmlText)licenseReleasedDateEl.FirstChild).Value);

            XmlElement subscriptionStartDateEl = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:subscription-start-date", manager);
            this.SubscriptionStartDate = DateTime.Parse(((XmlText)subscriptionStartDateEl.FirstChild).Value);

            XmlElement subscriptionEndDateEl = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:subscription-end-date", manager);
            this.SubscriptionEndDate = DateTime.Parse(((XmlText)subscriptionEndDateEl.FirstChild).Value);

            XmlElement licenseVersionLic = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:license-version", manager);
            // A missing version element is read as 2.0.0. Only exactly "2.0.0" is accepted when
            // the element is present.
            if (licenseVersionLic == null)
            {
                this.LicenseVersion = "2.0.0";    
            }
            else
            {
                this.LicenseVersion = ((XmlText)licenseVersionLic.FirstChild).Value;

                if (this.LicenseVersion != "2.0.0")
                    throw new Exception(string.Format("Unsupported version of cyledex license '{0}'", this.LicenseVersion));
            }

            XmlElement licenseCodeLic = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:license-code", manager);
            // Missing code and name elements fall back to defaults. The default name matches a key
            // in CyledexLicenseConsts.Editions.
            if (licenseCodeLic == null)
            {
                this.LicenseCode = "0000";
            }
            else
            {
                this.LicenseCode = ((XmlText)licenseCodeLic.FirstChild).Value;
            }

            XmlElement licenseNameLic = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:license-name", manager);
            if (licenseNameLic == null)
            {
                this.LicenseName = "Cyledex Studio Professional License Pack";
            }
            else
            {
                this.LicenseName = ((XmlText)licenseNameLic.FirstChild).Value;
            }

            XmlElement licenseDurationTypeLic = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:license-duration-type", manager);
            if (licenseDurationTypeLic == null)
            {
                this.LicenseDurationType = CyledexLicenseConsts.LicenseDurationTypes.Permanent;
            }
            else
            {
                string licenseDurationTypeStr = ((XmlText)licenseDurationTypeLic.FirstChild).Value;
                // The string is mapped to the enum by its index in LicenseDurationTypesStrings:
                // "Permanent" gives 0 and "Trial" gives 1. TrialNoLicense has no string, so it can
                // never come from a file.
                if (!CyledexLicenseConsts.LicenseDurationTypesStrings.Contains(licenseDurationTypeStr))
                    throw new Exception(string.Format("Unexpected license duration type '{0}' in the Cyledex license.", licenseDurationTypeStr));
                
                this.LicenseDurationType = (CyledexLicenseConsts.LicenseDurationTypes) CyledexLicenseConsts.LicenseDurationTypesStrings.ToList().IndexOf(licenseDurationTypeStr);
            }

            XmlElement licenseExpirationDateLic = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:license-expiration-date", manager);
            if (licenseExpirationDateLic == null)
            {
                // No expiration element means a non-expiring license, so DaysToExpire returns
                // null.
                this.LicenseExpirationDate = null;
            }
            else
            {
                this.LicenseExpirationDate = DateTime.Parse(((XmlText)licenseExpirationDateLic.FirstChild).Value); 
            }
            
            XmlElement productLic = (XmlElement)licenseXml.SelectSingleNode("/ns1:cyledex-license/ns1:cyledex-product", manager);
            if (productLic == null)
            {
                this.Product = CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord;
            }
            else
            {
                string productString = ((XmlText)productLic.FirstChild).Value;
                // The product is also mapped by index. Only "Cyledex Toolkit for Word" (0) and
                // "Cyledex Rendering Service" (1) are listed, so Cloudox cannot be read from a
                // file.
                if (!CyledexLicenseConsts.CyledexProductsStrings.Contains(productString))
                    throw new Exception(string.Format("Unexpected Cyledex product '{0}' in the Cyledex license.", productString));

                this.Product = (CyledexLicenseConsts.CyledexProducts)CyledexLicenseConsts.CyledexProductsStrings.ToList().IndexOf(productString);
            }

            // This check runs last, so every parse error above is reported before any product
            // mismatch.
            if (this.Product != cyledexProduct)
            {
                throw new Exception(string.Format("Expected valid Cyledex license for Cyledex {0} but found a license for Cyledex {1}.", this.Product.ToString(), cyledexProduct.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Instantiates and returns a new <c>CyledexLicense</c> instance.
        /// </summary>
        /// <param name="licenseXml">Instance of the license <c>XmlDocument</c></param>
        /// <param name="expirationDate">If <c>licenseXml is null</c> determines the evaluation period and must be greater or equal to <c>DateTime.Today</c>. This parameter is ignored if licenseXml is not null.</param>
        public static CyledexLicense GetCyledexLicense(XmlDocument licenseXml, DateTime? expirationDate)
        {
            // The product comes from the static CyledexLicenseProvider.CyledexProduct, not from
            // the document. For Drs and Cloudox both arguments are ignored, giving a permanent
            // license with empty customer data and no expiration.
            if (CyledexLicenseProvider.CyledexProduct == CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord)
            {
                return new CyledexToolkitWordLicense(licenseXml, expirationDate);
            }
            else if (CyledexLicenseProvider.CyledexProduct == CyledexLicenseConsts.CyledexProducts.Drs)
            {
                return new CyledexDrsWordLicense();
            }
            else if (CyledexLicenseProvider.CyledexProduct == CyledexLicenseConsts.CyledexProducts.Cloudox)
            {
                return new CyledexCloudoxWordLicense();
            }
            
            // Reached only when the configured product has no branch above.
            throw new Exception("Unexpected Cyledex product " + CyledexLicenseProvider.CyledexProduct.ToString());
        }

        /// <summary>
        /// Determines whether the passed file contains valid XML Cyledex license data
        /// </summary>
        /// <param name="filePath">A path to the file that contains the Cyledex license data</param>
        /// <returns>True if filePath contains XML Cyledex license data</returns>
        public static bool IsTypeOfCyledexLicense(string filePath)
        {

            // Any failure returns false instead of throwing: a missing or unreadable file,
            // malformed XML, a missing embedded schema, or a validation error.
            try
            {
                bool isValidCode = true;

                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external resources that the file
                // references.
                doc.XmlResolver = null;
                doc.Load(filePath);

                Assembly assembly = Assembly.GetExecutingAssembly();
                // Both embedded schemas must load, or the outer catch returns false. They are
                // added with a null target namespace, so each is registered under the namespace it
                // declares.
                doc.Schemas.Add(null, XmlReader.Create(assembly.GetManifestResourceStream("Cyledex.Resources.Xml.license_schema.v2.0.A.xsd")));
                doc.Schemas.Add(null, XmlReader.Create(assembly.GetManifestResourceStream("Cyledex.Resources.Xml.license_schema.v2.0.B.xsd")));
                
                try
                {
                    // With a null handler, the first schema error throws. Only schema validity is
                    // checked here, not the version, product or dates.
                    doc.Validate(null);
                }
                catch
                {
                    isValidCode = false;
                }

                return isValidCode;
            }

            catch
            {
                return false;
            }
            
        }

        /// <summary>
        /// Releases allocated resources
        /// </summary>
        public override void Dispose()
        {

        }

    }
}
