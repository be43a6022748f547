/*
 * Holds the customer, subscription, product, version and duration details of a license, built
 * either from values passed in or by reading named elements out of a license XML document. The XML
 * constructor treats a null document as a licenseless trial that needs only an expiration date.
 * Otherwise it reads each element with an XPath query under one namespace prefix, fills defaults
 * for elements that version 1.0 files lack, and throws on an unknown version, duration or product,
 * or on a product mismatch. IsTypeOfCyledexLicense is a separate check: it loads a file, validates
 * it against two schemas embedded in the assembly, and returns false on any error. Derived types
 * call one of the constructors and add product-specific data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace Cyledex.Toolkit.Licensing.Toolkit.Version2
{
    /// <summary>
    /// Represents Cyledex license.
    /// </summary>
    internal abstract class CyledexLicense : System.ComponentModel.License
    {
        /// <summary>
        /// Create a new Cyledex License.
        /// </summary>
        /// <param name="customerIdentificationNumber">Customer identification number.</param>
        /// <param name="customerName">Customer name.</param>
        /// <param name="customerAdditionalData">Customer additional data.</param>
        /// <param name="licenseReleasedDate">License released date.</param>
        /// <param name="subscriptionStartDate">License subscription start date.</param>
        /// <param name="subscriptionEndDate">License subscription end date.</param>
        /// <param name="product">Product type.</param>
        /// <param name="licenseVersion">License version.</param>
        /// <param name="licenseName">Deveveoper license name.</param>
        /// <param name="licenseCode">Deveveoper license code.</param>
        /// <param name="licenseDurationType">License duration type.</param>
        /// <param name="licenseExpirationDate">License expiration date. Should be set only for evaluation (trial) license.</param>
        public CyledexLicense(string customerIdentificationNumber, string customerName, string customerAdditionalData, DateTime licenseReleasedDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate, CyledexLicenseConsts.CyledexProducts product, string licenseVersion, string licenseName, string licenseCode, CyledexLicenseConsts.LicenseDurationTypes licenseDurationType, DateTime? licenseExpirationDate)
        {
            // Values are stored as given with no checks, unlike the XML constructor, which rejects
            // unknown versions, durations and products.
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
        /// Create a new Cyledex License from <c>System.Xml.XmlDocument</c> instance.
        /// </summary>
        /// <param name="licenseXml">Deserialized license.</param>
        /// <param name="expirationDate">Expiration date ( for trial license).</param>
        /// <param name="cyledexProduct">Product type.</param>
        public CyledexLicense(XmlDocument licenseXml, DateTime? expirationDate, CyledexLicenseConsts.CyledexProducts cyledexProduct)
        {
            // The document is kept so LicenseKey can return its outer XML; a null document makes
            // LicenseKey return the fixed trial text instead.
            _licenseXml = licenseXml;
            if (_licenseXml == null)
            {
                //This is trial license
                if (!expirationDate.HasValue)
                {
                    // A licenseless trial has no file to read dates from, so the caller's
                    // expiration date is required; without it the constructor refuses to build the
                    // license.
                    throw new Exception(@"Expiration date should be provided in com.cyledex.toolkit.TrialLicense.key file");
                }

                // Customer, subscription and product properties keep their defaults on this path:
                // the dates stay null, the strings stay null, and Product stays at enum value
                // zero, CyledexToolkitWord, with no comparison against the cyledexProduct
                // argument.
                this.LicenseExpirationDate = expirationDate.Value;
                this.LicenseVersion = CyledexLicenseConsts.LICENSE_VERSION_2_0;
                LicenseDurationType = CyledexLicenseConsts.LicenseDurationTypes.TrialNoLicense;
            }
            else
            {
                XmlElement e;
                // Every element is looked up under the prefix registered here; an XPath starting
                // with '//' matches the first element of that name anywhere in the document.
                XmlNamespaceManager nsmmgr = new XmlNamespaceManager(licenseXml.NameTable);
                nsmmgr.AddNamespace(@"cyledex.com", @"http://www.w3.org/2001/XMLSchema");

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:CustomerIdentificationNumber", nsmmgr);
                // The customer, release and subscription elements are required: if one is missing,
                // e is null and reading FirstChild throws a NullReferenceException, and an empty
                // element leaves FirstChild null with the same result.
                this.CustomerIdentificationNumber = ((XmlText)e.FirstChild).Value;

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:CustomerName", nsmmgr);
                this.CustomerName = ((XmlText)e.FirstChild).Value;

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:CustomerAdditionalData", nsmmgr);
                // Only the additional data may be an empty element; it then becomes the empty
                // string.
                this.CustomerAdditionalData = e.FirstChild == null ? string.Empty : ((XmlText)e.FirstChild).Value;

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicenseReleasedDate", nsmmgr);
                // DateTime.Parse uses the current culture, so the text must be in a form that
                // culture accepts, or a FormatException is thrown.
                this.LicenseReleasedDate = DateTime.Parse(((XmlText)e.FirstChild).Value);

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:SubscriptionStartDate", nsmmgr);
                this.SubscriptionStartDate = DateTime.Parse(((XmlText)e.FirstChild).Value);

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:SubscriptionEndDate", nsmmgr);
                this.SubscriptionEndDate = DateTime.Parse(((XmlText)e.FirstChild).Value);

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicenseVersion", nsmmgr);
                // A missing LicenseVersion element marks a version 1.0 file, which is accepted and
                // gets the version 1 defaults below. A version that is present must equal "2.0"
                // exactly, so even "1.0" written out explicitly is rejected.
                if (e == null)
                {
                    this.LicenseVersion = CyledexLicenseConsts.LICENSE_VERSION_1_0;
                }
                else
                {
                    this.LicenseVersion = ((XmlText)e.FirstChild).Value;
                    if (this.LicenseVersion != CyledexLicenseConsts.LICENSE_VERSION_2_0)
                    {
                        throw new Exception($@"The license file is of version {this.LicenseVersion} but for the current release the expected version is {CyledexLicenseConsts.LICENSE_VERSION_2_0}");
                    }
                }

                // Version 1 files carry no code or name, so both fall back to the default version
                // 1 constants in CyledexLicenseConsts.
                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicenseCode", nsmmgr);
                if (e == null)
                {
                    this.LicenseCode = CyledexLicenseConsts.DEFAULT_DT_LICENSE_V1_CODE;
                }
                else
                {
                    this.LicenseCode = ((XmlText)e.FirstChild).Value;
                }

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicenseName", nsmmgr);
                if (e == null)
                {
                    this.LicenseName = CyledexLicenseConsts.DEFAULT_DT_LICENSE_V1_NAME;
                }
                else
                {
                    this.LicenseName = ((XmlText)e.FirstChild).Value;
                }

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicenseDurationType", nsmmgr);
                // An absent duration element means Permanent.
                if (e == null)
                {
                    LicenseDurationType = CyledexLicenseConsts.LicenseDurationTypes.Permanent;
                }
                else
                {
                    var durationString = ((XmlText)e.FirstChild).Value;
                    // The enum value is the string's position in LicenseDurationTypesStrings, so
                    // "Trial" at index 1 becomes LicenseDurationTypes.Trial. That list has no
                    // entry for TrialNoLicense, so a file can never set that value; it is reached
                    // only through the null-document path.
                    if (CyledexLicenseConsts.LicenseDurationTypesStrings.Contains(durationString))
                    {
                        LicenseDurationType = (CyledexLicenseConsts.LicenseDurationTypes)CyledexLicenseConsts.LicenseDurationTypesStrings.ToList().IndexOf(durationString);
                    }
                    else
                    {
                        throw new Exception($@"'{durationString}' is not a valid value of the LicenseDurationType element. This may indicate that the license is not a valid Cyledex license.");
                    }

                }

                // An absent expiration date leaves DaysToExpire null.
                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicenseExpirationDate", nsmmgr);
                if (e == null)
                {
                    LicenseExpirationDate = null;
                }
                else
                {
                    LicenseExpirationDate = DateTime.Parse(((XmlText)e.FirstChild).Value);
                }

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:Product", nsmmgr);
                // An absent product element means CyledexToolkitWord.
                if (e == null)
                {
                    Product = CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord;
                }
                else
                {
                    var productString = ((XmlText)e.FirstChild).Value;
                    // The string's position in CyledexProductsStrings is cast to CyledexProducts;
                    // for example, "Cyledex Toolkit 2.0 for Word" at index 0 gives
                    // CyledexToolkitWord, whose value is 0. Text not in the list, including text
                    // in a different letter case, throws.
                    if (CyledexLicenseConsts.CyledexProductsStrings.Contains(productString))
                    {
                        Product = (CyledexLicenseConsts.CyledexProducts)CyledexLicenseConsts.CyledexProductsStrings.ToList().IndexOf(productString);
                    }
                    else
                    {
                        throw new Exception($@"'{productString}' is not a valid value of the Product element. This may indicate that the license is not a valid Cyledex license.");
                    }
                }

                // The product read from the file, or its default, must match the product the
                // derived type passes in, so a license issued for another product is refused.
                if (Product != cyledexProduct)
                {
                    throw new Exception($@"{Product.ToString()} license is not compatible with {cyledexProduct.ToString()}.");
                }
            }
        }

        /// <summary>
        /// Determines if the file provided represents a serialized Cyledex license.
        /// </summary>
        /// <param name="filePath">Cyledex license key file.</param>
        /// <returns>true if file represents a serialized Cyledex license; otherwise false.</returns>
        public static bool IsTypeOfCyledexLicense(string filePath)
        {
            // Any failure while loading the file or the schemas returns false instead of throwing.
            // This covers a missing file, malformed XML, or a resource stream that cannot be
            // found.
            try
            {
                bool isValidLicense = true;
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(filePath);

                var assembly = Assembly.GetExecutingAssembly();

                // Both schemas are read from resources embedded in this assembly and added to the
                // document's schema set before validation.
                xmlDocument.Schemas.Add(null, XmlReader.Create(assembly.GetManifestResourceStream($@"Cyledex.Toolkit.Licensing.CyledexAssemblyResources.xsd.Cyledex.License.2.0.xsd")));
                xmlDocument.Schemas.Add(null, XmlReader.Create(assembly.GetManifestResourceStream($@"Cyledex.Toolkit.Licensing.CyledexAssemblyResources.xsd.Cyledex.Common.2.0.xsd")));

                try
                {
                    // With a null handler, Validate throws on the first schema error, and the
                    // inner catch turns that into false.
                    xmlDocument.Validate(null);
                }
                catch
                {
                    isValidLicense = false;
                }

                return isValidLicense;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Customer identification number.
        /// </summary>
        public string CustomerIdentificationNumber { get; private set; }

        /// <summary>
        /// Customer name.
        /// </summary>
        public string CustomerName { get; private set; }

        /// <summary>
        /// Customer additional data.
        /// </summary>
        public string CustomerAdditionalData { get; private set; }
        
        /// <summary>
        /// License released date.
        /// </summary>
        public DateTime? LicenseReleasedDate { get; private set; }
        
        /// <summary>
        /// Subscription start date.
        /// </summary>
        public DateTime? SubscriptionStartDate { get; private set; }

        /// <summary>
        /// Subscription end date.
        /// </summary>
        public DateTime? SubscriptionEndDate { get; private set; }
        
        /// <summary>
        /// License key in XML format.
        /// </summary>
        public override string LicenseKey => _licenseXml == null ? $@"TrialLicense" : _licenseXml.OuterXml;

        /// <summary>
        /// Determines whether this license is an evaluation copy.
        /// </summary>
        /// <value>true if this license is an evaluation copy; otherwise false.</value>
        public bool IsEvaluationCopy { get { return LicenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.Trial || LicenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.TrialNoLicense; } }

        /// <summary>
        /// Gets the number of days until this license expires (if it has an expiration date).
        /// </summary>
        /// <value>days until expiration.</value>
        public int? DaysToExpire
        {
            get
            {
                if (!LicenseExpirationDate.HasValue)
                {
                    return null;
                }

                // The difference is taken against the local clock and rounded up, so any part of a
                // day counts as a whole day. For example, 1.2 days left gives 2, a date 0.5 days
                // past gives 0, and a date 1.5 days past gives -1.
                return (int)Math.Ceiling((LicenseExpirationDate.Value - DateTime.Now).TotalDays);
            }
        }

        /// <summary>
        /// Developer license name.
        /// </summary>
        public string LicenseName { get; set; }

        /// <summary>
        /// Developer license code.
        /// </summary>
        public string LicenseCode { get; set; }

        /// <summary>
        /// License version.
        /// </summary>
        public string LicenseVersion { get; private set; }

        /// <summary>
        /// License duration type.
        /// </summary>
        public CyledexLicenseConsts.LicenseDurationTypes LicenseDurationType { get; private set; }
        
        /// <summary>
        /// Product of type CyledexLicenseConsts.CyledexProducts for which this license was created.
        /// </summary>
        public CyledexLicenseConsts.CyledexProducts Product { get; set; }

        /// <summary>
        /// License expiration date.
        /// </summary>
        public DateTime? LicenseExpirationDate { get; private set; }
        
        /// <summary>
        /// XML representation of the license.
        /// </summary>
        private XmlDocument _licenseXml;

        /// <summary>
        /// Nothing is held that needs releasing; this override only fills the abstract Dispose of
        /// System.ComponentModel.License.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
