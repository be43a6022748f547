/*
 * Represents a product license as an abstract System.ComponentModel.License that can be built in
 * memory, read back from license XML and written out again. Two constructors take the fields
 * directly, and the chained one also attaches parts and sets a different version marker. The third
 * constructor fills every property by walking a parsed license element with XPath. The reader and
 * the writer mirror each other: both use the same XN.lic element and attribute names and the
 * invariant culture for dates, and the writer leaves out the optional items when they are absent.
 * The built document goes to XmlSigner with a private key before it is returned.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Xml;

namespace Cyledex.Licensing
{
    /// <summary>
    /// Every property setter is private or protected, so values come only from a constructor or the
    /// XML reader. Derived classes can also reassign Code and Name.
    /// </summary>
    internal abstract class CyledexLicense : License
    {
        #region Constructors

        /// <summary>
        /// Builds a license from explicit values with no parts. Version is fixed at "0.0", the same
        /// value the XML reader falls back to when a file has no version number. Details may be
        /// null, and WriteToLicenseFile then leaves it out.
        /// </summary>
        internal CyledexLicense(string id, string code, string name, string details,
            DateTime issuedDate, DateTime? validStartDate, DateTime? validEndDate,
            DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string productId,
            string holderId, string holderName, string holderAddress)
        {
            Version = "0.0";
            Id = id;
            Code = code;
            Name = name;
            Details = details;
            IssuedDate = issuedDate;
            ValidStartDate = validStartDate;
            ValidEndDate = validEndDate;
            SubscriptionStartDate = subscriptionStartDate;
            SubscriptionEndDate = subscriptionEndDate;
            ProductId = productId;
            HolderId = holderId;
            HolderName = holderName;
            HolderAddress = holderAddress;
        }

        /// <summary>
        /// Chains to the constructor above, then overwrites its Version with "1000" and attaches
        /// the parts. When the parts collection is non-empty, WriteToLicenseFile emits a
        /// licenseParts element.
        /// </summary>
        internal CyledexLicense(string id, string code, string name, string details,
            DateTime issuedDate, DateTime? validStartDate, DateTime? validEndDate,
            DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string productId,
            string holderId, string holderName, string holderAddress,
            CyledexLicenseParts licenseParts)
            : this(id, code, name, details, issuedDate, validStartDate, validEndDate, subscriptionStartDate, subscriptionEndDate,
            productId, holderId, holderName, holderAddress)
        {
            Version = "1000";
            LicenseParts = licenseParts;
        }

        /// <summary>
        /// Reads every value from the given license element. A missing required element or
        /// attribute, or an unparseable date, throws a plain Exception naming the item, so
        /// construction fails. A bad part quantity or isFeature value surfaces as a Convert
        /// exception instead.
        /// </summary>
        internal CyledexLicense(XElement licenseFileXElement)
        {
            PopulateFromLicenseXmlFile(licenseFileXElement);
        }
        #endregion

        #region Properties

        public string Version
        {
            get;
            private set;
        }
        /// <summary>
        /// The license Id serves as License.LicenseKey, so the identification id attribute doubles
        /// as the key.
        /// </summary>
        override public string LicenseKey { get { return this.Id; } }

        public string Id { get; private set; }
        public string Code { get; protected set; }
        public string Name { get; protected set; }
        public string Details { get; private set; }
        public DateTime IssuedDate { get; private set; }
        public DateTime? ValidStartDate { get; private set; }
        public DateTime? ValidEndDate { get; private set; }
        /// <summary>
        /// Any end date, however far ahead, makes the license temporary. Without one this returns
        /// false and DaysToExpire returns null.
        /// </summary>
        public bool IsTemporary { get { return ValidEndDate.HasValue; } }
        /// <summary>
        /// Gives whole days left, rounded up and measured from DateTime.Now. With 2.5 days left it
        /// returns 3. At 0.4 days past, Math.Ceiling(-0.4) casts to 0, and at 1.5 days past it
        /// returns -1.
        /// </summary>
        public int? DaysToExpire
        {
            get
            {
                return ValidEndDate.HasValue
                    ? (int?)Math.Ceiling((ValidEndDate.Value - DateTime.Now).TotalDays)
                    : (int?)null;
            }
        }
        public DateTime SubscriptionStartDate { get; private set; }
        public DateTime SubscriptionEndDate { get; private set; }
        public string ProductId { get; private set; }
        public string HolderId { get; private set; }
        public string HolderName { get; private set; }
        public string HolderAddress { get; private set; }
        /// <summary>
        /// Stays null unless a constructor passed parts or the file held at least one licensePart
        /// element. WriteToLicenseFile treats null and empty alike.
        /// </summary>
        public CyledexLicenseParts LicenseParts
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the sections in a fixed order and throws on the first required item that is
        /// absent. A file with several problems therefore reports only the first one.
        /// </summary>
        void PopulateFromLicenseXmlFile(XElement licenseFileXElement)
        {
            // The namespace name is registered as both prefix and URI. This one manager is passed
            // to every XPathName and XPathSelectElement call below, so each generated path
            // resolves against the same mapping.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace(XN.lic.Namespace.NamespaceName, XN.lic.Namespace.NamespaceName);

            XElement licenseIdentificationXElement = licenseFileXElement.XPathSelectElement(XN.lic.identification.XPathName(nsmgr), nsmgr);
            if (licenseIdentificationXElement == null)
                throw new Exception("Invalid license file format. The license must have an identification element defining the license inside a license element");

            XAttribute _id = licenseIdentificationXElement.Attribute(XN.lic._id);
            if (_id == null)
                throw new Exception("Invalid license file format. The license must have a code parameter defined as an attribute of the identification element");
            Id = _id.Value;

            XAttribute _code = licenseIdentificationXElement.Attribute(XN.lic._code);
            if (_code == null)
                throw new Exception("Invalid license file format. The license must have an code parameter defined as an attribute of the identification element");
            Code = _code.Value;

            XAttribute _name = licenseIdentificationXElement.Attribute(XN.lic._name);
            if (_name == null)
                throw new Exception("Invalid license file format. The license must have a name parameter defined as an attribute of the identification element");
            Name = _name.Value;

            XElement licenseValidityXElement = licenseFileXElement.XPathSelectElement(XN.lic.validity.XPathName(nsmgr), nsmgr);
            if (licenseValidityXElement == null)
                throw new Exception("Invalid license file format. The license must have a validity element defining the life time and validity period of the license inside a license element");

            XAttribute _issuedDate = licenseValidityXElement.Attribute(XN.lic._issuedDate);
            XAttribute _validStartDate,  _validEndDate;
            DateTime tempDateTime;
            if (_issuedDate == null)
                throw new Exception("Invalid license file format. The license must have an issuedDate parameter defined as an attribute of the validity element");
            // Parsing with the invariant culture keeps the result independent of the machine's
            // regional settings. The writer formats dates with the same culture.
            if (!DateTime.TryParse(_issuedDate.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDateTime))
                throw new Exception(string.Format("Invalid license file format. The license's issuedDate parameter '{0}' is not of a valid DateTime format", _issuedDate.Value));
            IssuedDate = tempDateTime;

            // Validity start and end are optional, and an absent attribute leaves the nullable
            // property null. An attribute that is present but fails to parse still throws.
            _validStartDate = licenseValidityXElement.Attribute(XN.lic._startDate);
            if (_validStartDate != null)
            {
                if (!DateTime.TryParse(_validStartDate.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempDateTime))
                    throw new Exception(string.Format("Invalid license file format. The license's startDate parameter '{0}' is not of a valid DateTime format", _validStartDate.Value));
                ValidStartDate = tempDateTime;
            }

            _validEndDate = licenseValidityXElement.Attribute(XN.lic._endDate);
            if (_validEndDate != null)
            {
                if (!DateTime.TryParse(_validEndDate.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempDateTime))
                    throw new Exception(string.Format("Invalid license file format. The license's endDate parameter '{0}' is not of a valid DateTime format", _validEndDate.Value));
                ValidEndDate = tempDateTime;
            }

            // Unlike validity, both subscription dates are required. They reuse the _startDate and
            // _endDate attribute names under a different element.
            XElement licenseSubscriptionXElement = licenseFileXElement.XPathSelectElement(XN.lic.subscription.XPathName(nsmgr), nsmgr);
            if (licenseSubscriptionXElement == null)
                throw new Exception("Invalid license file format. The license must have a subscription element defining the subscription period of the license inside a license element");

            XAttribute _subscriptionStartDate = licenseSubscriptionXElement.Attribute(XN.lic._startDate);
            if (_subscriptionStartDate == null)
                throw new Exception("Invalid license file format. The license must have a startDate parameter defined as an attribute of the subscription element");

            if (!DateTime.TryParse(_subscriptionStartDate.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempDateTime))
                throw new Exception(string.Format("Invalid license file format. The subscription's startDate parameter '{0}' is not of a valid DateTime format", _subscriptionStartDate.Value));
            SubscriptionStartDate = tempDateTime;
            

            XAttribute _subscriptionEndDate = licenseSubscriptionXElement.Attribute(XN.lic._endDate);
            if (_subscriptionEndDate == null)
                throw new Exception("Invalid license file format. The license must have an endDate parameter defined as an attribute of the subscription element");

            if (!DateTime.TryParse(_subscriptionEndDate.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempDateTime))
                throw new Exception(string.Format("Invalid license file format. The subscription's endDate parameter '{0}' is not of a valid DateTime format", _subscriptionEndDate.Value));
            SubscriptionEndDate = tempDateTime;

            XElement licenseProductXElement = licenseFileXElement.XPathSelectElement(XN.lic.product.XPathName(nsmgr), nsmgr);
            if (licenseProductXElement == null)
                throw new Exception("Invalid license file format. The license must have a product element defining the product to which the license is issued inside a license element");

            XAttribute _productId = licenseProductXElement.Attribute(XN.lic._id);
            if (_productId == null)
                throw new Exception("Invalid license file format. The license must have an id parameter defined as an attribute of the product element");
            ProductId = _productId.Value;

            XElement licenseHolderXElement = licenseFileXElement.XPathSelectElement(XN.lic.holder.XPathName(nsmgr), nsmgr);
            if (licenseHolderXElement == null)
                throw new Exception("Invalid license file format. The license must have a holder element defining the person to whom the license is issued inside a license element");

            XAttribute _holderName = licenseHolderXElement.Attribute(XN.lic._name);
            if (_holderName == null)
                throw new Exception("Invalid license file format. The license must have a name parameter defined as an attribute of the holder element");
            HolderName = _holderName.Value;

            // A holder without an id attribute takes its name as the id, so HolderId is non-null
            // once a name has been read. WriteToLicenseFile then writes that name back as an
            // explicit id.
            XAttribute _holderId = licenseHolderXElement.Attribute(XN.lic._id);
            if (_holderId == null)
                HolderId = HolderName; //backwards compatibility
            else
                HolderId = _holderId.Value;

            XAttribute _holderAddress = licenseHolderXElement.Attribute(XN.lic._address);
            if (_holderAddress == null)
                throw new Exception("Invalid license file format. The license must have an address parameter defined as an attribute of the holder element");
            HolderAddress = _holderAddress.Value;

            // Details is optional and taken from the element's text. If absent it stays null, and
            // an empty string is dropped on write, so both cases read back as null.
            XElement licenseDetailsXElement = licenseFileXElement.XPathSelectElement(XN.lic.details.XPathName(nsmgr), nsmgr);
            if (licenseDetailsXElement != null)
                Details = licenseDetailsXElement.Value;

            // Version is cleared first so that a missing version element and a version element
            // without a number attribute both fall through to the "0.0" default below.
            Version = null;
            XElement licenseVersionXElement = licenseFileXElement.XPathSelectElement(XN.lic.version.XPathName(nsmgr), nsmgr);
            if(licenseVersionXElement != null)
            {
                XAttribute _version = licenseVersionXElement.Attribute(XN.lic._number);
                if(_version != null)
                    Version = _version.Value;
            }
            if (Version == null)
                Version = "0.0";//backwards compatibility

            XElement licenseLicensePartsXElement = licenseFileXElement.XPathSelectElement(XN.lic.licenseParts.XPathName(nsmgr), nsmgr );
            if (licenseLicensePartsXElement != null)
            {
                var licenseLicensePartsXElements = licenseLicensePartsXElement.XPathSelectElements(XN.lic.licensePart.XPathName(nsmgr), nsmgr );
                // Parts are created only when at least one licensePart element exists. An empty
                // licenseParts element therefore leaves LicenseParts null rather than empty.
                if(licenseLicensePartsXElements != null && licenseLicensePartsXElements.Count() > 0)
                {
                    LicenseParts = new CyledexLicenseParts();
                    // Starting at -1 and incrementing first gives zero-based part numbers in error
                    // messages, so the third element is reported as Part #2.
                    int partIndex = -1;
                    foreach (var lf in licenseLicensePartsXElements)
                    {
                        partIndex++;
                        XAttribute _licensePartId = lf.Attribute(XN.lic._id);
                        if (_licensePartId == null)
                            throw new Exception(string.Format("Invalid license file format. Part #{0} of license does not have an id parameter defined as an attribute of the licensePart element", partIndex));
                        string id = _licensePartId.Value;

                        XAttribute _licensePartName = lf.Attribute(XN.lic._name);
                        if (_licensePartName == null)
                            throw new Exception(string.Format("Invalid license file format. Part #{0} of license does not have a name parameter defined as an attribute of the licensePart element", partIndex));
                        string name = _licensePartName.Value;

                        XAttribute _licensePartQuantity = lf.Attribute(XN.lic._quantiy);
                        if (_licensePartQuantity == null)
                            throw new Exception(string.Format("Invalid license file format. Part #{0} of license does not have a quantity parameter defined as an attribute of the licensePart element", partIndex));
                        // A non-numeric or out-of-range quantity throws FormatException or
                        // OverflowException rather than one of the format messages above.
                        int quantity = Convert.ToInt32(_licensePartQuantity.Value);

                        XAttribute _licenseIsFeature = lf.Attribute(XN.lic._isFeature);
                        if (_licenseIsFeature == null)
                            throw new Exception(string.Format("Invalid license file format. Part #{0} of license does not have an isFeature parameter defined as an attribute of the licensePart element", partIndex));
                        // Convert.ToBoolean accepts "true" or "false" in any letter case, which
                        // covers the lowercase text XAttribute writes for a bool. Any other text
                        // throws FormatException.
                        bool isFeature = Convert.ToBoolean(_licenseIsFeature.Value);

                        LicenseParts.Add(new CyledexLicensePart(id, name, quantity, isFeature));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the license XML from the current properties and returns it after
        /// XmlSigner.SignAndEncryptLicense has processed it with the given private key XML. Element
        /// and attribute names match those PopulateFromLicenseXmlFile reads.
        /// </summary>
        public XDocument WriteToLicenseFile(string privateKeyXml)
        {
            XElement xLicense;

            // Create and write a new license file:
            XDocument lgu = new XDocument();
            xLicense = new XElement(XN.lic.license);
            lgu.Add(xLicense);

            XElement xLicenseIdentification = new XElement(XN.lic.identification);
            xLicense.Add(xLicenseIdentification);
            xLicenseIdentification.Add(
                new XAttribute(XN.lic._id, Id),
                new XAttribute(XN.lic._code, Code),
                new XAttribute(XN.lic._name, Name));

            XElement xLicenseValidity = new XElement(XN.lic.validity);
            xLicense.Add(xLicenseValidity);

            // Dates are formatted with Const.LicenseDateTimeFormat in the invariant culture, the
            // culture the reader parses them with.
            xLicenseValidity.Add(
                new XAttribute(XN.lic._issuedDate, IssuedDate.ToString(Const.LicenseDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)));

            // Validity bounds are written only when set, so a null start or end reads back as
            // null.
            if (ValidStartDate.HasValue)
            {
                xLicenseValidity.Add(new XAttribute(XN.lic._startDate,
                        ValidStartDate.Value.ToString(Const.LicenseDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)));
            }

            if (ValidEndDate.HasValue)
            {
                xLicenseValidity.Add(new XAttribute(XN.lic._endDate,
                        ValidEndDate.Value.ToString(Const.LicenseDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)));
            }

            XElement xLicenseSubscription = new XElement(XN.lic.subscription);
            xLicense.Add(xLicenseSubscription);
            xLicenseSubscription.Add(new XAttribute(XN.lic._startDate, SubscriptionStartDate.ToString(Const.LicenseDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)),
                      new XAttribute(XN.lic._endDate, SubscriptionEndDate.ToString(Const.LicenseDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)));

            XElement xLicenseProduct = new XElement(XN.lic.product);
            xLicense.Add(xLicenseProduct);
            xLicenseProduct.Add(new XAttribute(XN.lic._id, ProductId));

            XElement xLicenseHolder = new XElement(XN.lic.holder);
            xLicense.Add(xLicenseHolder);
            // The holder id is always written, even when the reader copied it from the name.
            xLicenseHolder.Add(new XAttribute(XN.lic._id, HolderId),
                new XAttribute(XN.lic._name, HolderName),
                new XAttribute(XN.lic._address, HolderAddress));

            if (!String.IsNullOrEmpty(Details))
            {
                XElement xLicenseDetails = new XElement(XN.lic.details, Details);
                xLicense.Add(xLicenseDetails);
            }

            // Version is skipped only when null or empty. The two value-taking constructors always
            // set it to a non-empty string, so they always produce a version element.
            if (!String.IsNullOrEmpty(Version))
            {
                XElement xLicenseVersion = new XElement(XN.lic.version);
                xLicense.Add(xLicenseVersion);
                xLicenseVersion.Add(new XAttribute(XN.lic._number, Version));
            }

            // The null-conditional check makes a null LicenseParts and an empty one both skip the
            // licenseParts element.
            if(LicenseParts?.Count > 0)
            {
                XElement licenseLicensePartsXElement = new XElement(XN.lic.licenseParts);
                xLicense.Add(licenseLicensePartsXElement);
                foreach(var lf in LicenseParts)
                {
                    XElement licensePart = new XElement(XN.lic.licensePart);
                    // Quantity and IsFeature are passed as int and bool, so XAttribute writes text
                    // such as "5" and "true". Convert.ToInt32 and Convert.ToBoolean in the reader
                    // accept that text.
                    licensePart.Add(new XAttribute(XN.lic._id, lf.Id ),
                        new XAttribute(XN.lic._name, lf.Name ),
                        new XAttribute(XN.lic._quantiy, lf.Quantity ),
                        new XAttribute(XN.lic._isFeature, lf.IsFeature ));
                    licenseLicensePartsXElement.Add(licensePart);
                }
            }

            // The document is converted to an XmlDocument for XmlSigner, and the returned document
            // is converted back to an XDocument.
            return XmlSigner.SignAndEncryptLicense(lgu.ToXmlDocument(), privateKeyXml).ToXDocument();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Required override of the abstract License.Dispose; it does nothing.
        /// </summary>
        override public void Dispose()
        {

        }
        #endregion
    }

    /// <summary>
    /// Represents one licensed item with a quantity and a feature flag. The class is exposed to
    /// COM, and its setters are internal, so code outside the assembly can read a part but not
    /// change it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CyledexLicensePart
    {
        internal CyledexLicensePart()
        {
            this.IsFeature = false;
        }

        /// <summary>
        /// isFeature defaults to false when omitted; the XML reader always passes it explicitly.
        /// </summary>
        internal CyledexLicensePart(string id, string name, int quantity, bool isFeature = false)
        {
            this.Id = id;
            this.Name = name;
            this.Quantity = quantity;
            this.IsFeature = isFeature;
        }

        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public bool IsFeature { get; internal set; }
        public int Quantity { get; internal set; }
    }
}
