using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Cyledex;

using Cyledex.Xml.Helpers;

namespace Cyledex.Toolkit.Licensing
{
    /// <summary>
    /// Base license with identification, validity, subscription, product, holder, version and
    /// parts. It is populated either from constructor values or from a license XML element.
    /// </summary>
    internal abstract class CyledexLicense : License
    {
        internal CyledexLicense(string id, string code, string name, string details, 
            DateTime issuedDate, DateTime? validStartDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string productId, string holderId, string holderName, string holderAddress)
        {
            Version = ResourceStrings2.DecodeString(1197373585);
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

        internal CyledexLicense(string id, string code, string name, string details,
            DateTime issuedDate, DateTime? validStartDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string productId, string holderId, string holderName, string holderAddress, CyledexLicenseParts licenseParts)
            : this(id, code, name, details, issuedDate, validStartDate, validEndDate, subscriptionStartDate, subscriptionEndDate, 
                productId, holderId, holderName, holderAddress)
        {
            // Licenses built with parts get a different version from the plain constructor.
            // CalculateCode relies on this version to choose the code format.
            Version = ResourceStrings2.DecodeString(1197433099);
            LicenseParts = licenseParts;
        }

        /// <summary>
        /// Version and every other field come only from the XML. Any missing required element or
        /// attribute throws.
        /// </summary>
        internal CyledexLicense(XElement licenseFileXElement)
        {
            PopulateFromLicenseXmlFile(licenseFileXElement);
        }

        public string Version { get; private set; }
        public override string LicenseKey
        {
            get { return Id; }
        }
        public string Id { get; private set; }
        public string Code { get; protected set; }
        public string Name { get; protected set; }
        public string Details { get; private set; }

        public DateTime IssuedDate { get; private set; }
        public DateTime? ValidStartDate { get; private set; }
        public DateTime? ValidEndDate { get; private set; }
        /// <summary>
        /// A license counts as temporary exactly when it has an end date.
        /// </summary>
        public bool IsTemporary { get { return this.ValidEndDate != null; } }
        public int? DaysToExpire 
        { 
            get 
            { 
                // Rounds up against local time. Example: 1.2 days left gives 2, and half a day
                // past the end gives 0. Null means no end date.
                return (this.ValidEndDate == null)? null: (int?)Math.Ceiling((this.ValidEndDate.Value - DateTime.Now).TotalDays); 
            } 
        }

        public DateTime SubscriptionStartDate { get; private set; }
        public DateTime SubscriptionEndDate { get; private set; }

        public string ProductId { get; private set; }
        public string HolderId { get; private set; }
        public string HolderName { get; private set; }
        public string HolderAddress { get; private set; }

        public CyledexLicenseParts LicenseParts { get; private set; }

        private void PopulateFromLicenseXmlFile(XElement licenseFileXElement)
        {
            XmlNamespaceManager ns;

            // Namespace manager.
            ns = new XmlNamespaceManager(new System.Xml.NameTable());
            // The XPath lookups below use this prefix, so the elements must be in the namespace
            // mapped here.
            ns.AddNamespace(ResourceStrings2.DecodeString(1197435041), ResourceStrings2.DecodeString(1197435071));

            XElement identificationXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.identification.XPathName(ns), ns);
            if (identificationXElement == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197435037));
            }

            XAttribute idAttribute;
            XAttribute codeAttribute;
            XAttribute nameAttribute;

            idAttribute = identificationXElement.Attribute(LicenseSchema.LicenseXmlNames._id);
            if (idAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197435078));
            }
            this.Id = idAttribute.Value;

            codeAttribute = identificationXElement.Attribute(LicenseSchema.LicenseXmlNames._code);
            if (codeAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197434915));
            }
            this.Code = codeAttribute.Value;

            nameAttribute = identificationXElement.Attribute(LicenseSchema.LicenseXmlNames._name);
            if (nameAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197434882));
            }
            this.Name = nameAttribute.Value;

            XElement validityXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.validity.XPathName(ns), ns);
            if (validityXElement == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197434989));
            }

            XAttribute issuedDateAttribute;
            issuedDateAttribute = validityXElement.Attribute(LicenseSchema.LicenseXmlNames._issuedDate);
            if (issuedDateAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197434972));
            }

            DateTime issuedDate;
            if (!DateTime.TryParse(issuedDateAttribute.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out issuedDate))

            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197435318), issuedDateAttribute.Value));
            }
            this.IssuedDate = issuedDate;

            XAttribute validStartDateAttribute;
            validStartDateAttribute = validityXElement.Attribute(LicenseSchema.LicenseXmlNames._startDate);
            if (validStartDateAttribute != null)
            {
                DateTime validStartDate;
                // The start and end dates are optional. When present, they must parse with the
                // invariant culture, matching the format WriteToLicenseFile uses.
                if (!DateTime.TryParse(validStartDateAttribute.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out validStartDate))
                {
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197435386), validStartDateAttribute.Value));
                }
                this.ValidStartDate = validStartDate;
            }

            XAttribute validEndDateAttribute;
            validEndDateAttribute = validityXElement.Attribute(LicenseSchema.LicenseXmlNames._endDate);
            if (validEndDateAttribute != null)
            {
                DateTime validEndDate;
                if (!DateTime.TryParse(validEndDateAttribute.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out validEndDate))
                {
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197435178), validEndDateAttribute.Value));
                }
                this.ValidEndDate = validEndDate;
            }

            // The subscription element and both of its dates are required, unlike the validity
            // dates.
            XElement subscriptionXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.subscription.XPathName(ns), ns);
            if (subscriptionXElement == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197435140));
            }

            XAttribute subscriptionStartDateAttribute = subscriptionXElement.Attribute(LicenseSchema.LicenseXmlNames._startDate);
            if (subscriptionStartDateAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197435251));
            }

            DateTime subscriptionStartDate;
            if (!DateTime.TryParse(subscriptionStartDateAttribute.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out subscriptionStartDate))
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197436585), subscriptionStartDateAttribute.Value));
            }
            this.SubscriptionStartDate = subscriptionStartDate;

            XAttribute subscriptionEndDateAttribute = subscriptionXElement.Attribute(LicenseSchema.LicenseXmlNames._endDate);
            if (subscriptionEndDateAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197436561));
            }

            DateTime susbcriptionEndDate;
            if (!DateTime.TryParse(subscriptionEndDateAttribute.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out susbcriptionEndDate))
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197436617), subscriptionEndDateAttribute.Value));
            }
            this.SubscriptionEndDate = susbcriptionEndDate;

            XElement productXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.product.XPathName(ns), ns);
            if (productXElement == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197436467));
            }
            XAttribute productAttribute = productXElement.Attribute(LicenseSchema.LicenseXmlNames._id);
            if (productAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197436437));
            }
            this.ProductId = productAttribute.Value;

            XElement holderXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.holder.XPathName(ns), ns);
            if (holderXElement == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197436534));
            }

            XAttribute holderNameAttribute = holderXElement.Attribute(LicenseSchema.LicenseXmlNames._name);
            if (holderNameAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197436843));
            }
            this.HolderName = holderNameAttribute.Value;

            XAttribute holderIdAttribute = holderXElement.Attribute(LicenseSchema.LicenseXmlNames._id);
            if (holderIdAttribute == null)
            {
                // Older files have no holder id. The holder name takes its place so HolderId is
                // never null after a load.
                this.HolderId = this.HolderName; // Backward compatibility
            }
            else
            {
                this.HolderId = holderIdAttribute.Value;
            }

            XAttribute holderAddressAttribute = holderXElement.Attribute(LicenseSchema.LicenseXmlNames._address);
            if (holderAddressAttribute == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197436853));
            }
            this.HolderAddress = holderAddressAttribute.Value;

            XElement detailsXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.details.XPathName(ns), ns);
            if (detailsXElement != null)
            {
                this.Details = detailsXElement.Value;
            }

            // Version is reset so a file without a version number falls back to the default below,
            // not to a value set earlier.
            this.Version = null;
            XElement versionXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.version.XPathName(ns), ns);
            if (versionXElement != null)
            {
                XAttribute versionValueAttribute = versionXElement.Attribute(LicenseSchema.LicenseXmlNames._number);
                if (versionValueAttribute != null)
                {
                    this.Version = versionValueAttribute.Value;
                }
            }

            if(this.Version == null)
            {
                this.Version = ResourceStrings2.DecodeString(1197373585);
            }

            XElement licensePartsXElement = licenseFileXElement.XPathSelectElement(LicenseSchema.LicenseXmlNames.licenseParts.XPathName(ns), ns);
            if (licensePartsXElement != null)
            {
                IEnumerable<XElement> licensePartsXElements = licensePartsXElement.XPathSelectElements(LicenseSchema.LicenseXmlNames.licensePart.XPathName(ns), ns);
                // LicenseParts stays null when the element is absent or empty, not an empty
                // collection. Callers must check for null.
                if (licensePartsXElements != null && licensePartsXElements.Count() > 0)
                {
                    this.LicenseParts = new CyledexLicenseParts();
                    // The zero-based position of the part is reported in error messages.
                    int licenseIndex = -1;
                    foreach (XElement licensePartXElement in licensePartsXElements)
                    {
                        licenseIndex++;
                        XAttribute idAttribute2 = licensePartXElement.Attribute(LicenseSchema.LicenseXmlNames._id);
                        if (idAttribute2 == null)
                        {
                            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197436906), licenseIndex));
                        }
                        string licenseId = idAttribute2.Value;
                         
                        XAttribute nameAttribute2 = licensePartXElement.Attribute(LicenseSchema.LicenseXmlNames._name);
                        if (nameAttribute2 == null)
                        {
                            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197436887), licenseIndex));
                        }

                        string licenseName = nameAttribute2.Value;

                        XAttribute countAttribute = licensePartXElement.Attribute(LicenseSchema.LicenseXmlNames._quantiy);
                        if (countAttribute == null)
                        {
                            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197436694), licenseIndex));
                        }

                        // Convert throws on non-numeric quantities and on values that are not
                        // "true" or "false", ignoring case. These calls are not wrapped, so a bad
                        // value aborts the whole load.
                        int licenseCount = Convert.ToInt32(countAttribute.Value);

                        XAttribute isFeatureAttribute = licensePartXElement.Attribute(LicenseSchema.LicenseXmlNames._isFeature);
                        if (isFeatureAttribute == null)
                        {
                            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197436757), licenseIndex));
                        }

                        bool isFeature = Convert.ToBoolean(isFeatureAttribute.Value);

                        this.LicenseParts.Add(new CyledexLicensePart(licenseId, licenseName, licenseCount, isFeature));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the unsigned XML first and signs it last. Any change after Sign would not be
        /// covered by the signature.
        /// </summary>
        public XDocument WriteToLicenseFile(string privateKeyXml)
        {
            XElement licenseXElement;
            XDocument document = new XDocument();
            licenseXElement = new XElement(LicenseSchema.LicenseXmlNames.license);
            document.Add(licenseXElement);

            XElement identificationAttribute = new XElement(LicenseSchema.LicenseXmlNames.identification);
            licenseXElement.Add(identificationAttribute);
            identificationAttribute.Add(new XAttribute(LicenseSchema.LicenseXmlNames._id, this.Id));
            identificationAttribute.Add(new XAttribute(LicenseSchema.LicenseXmlNames._code, this.Code));
            identificationAttribute.Add(new XAttribute(LicenseSchema.LicenseXmlNames._name, this.Name));

            XElement validityXElement = new XElement(LicenseSchema.LicenseXmlNames.validity);
            licenseXElement.Add(validityXElement);
            // Every date is written with the same format string and the invariant culture, so the
            // invariant parse on read accepts it.
            validityXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._issuedDate, this.IssuedDate.ToString(ResourceStrings2.DecodeString(1197436137), System.Globalization.CultureInfo.InvariantCulture)));
            if (this.ValidStartDate != null)
            {
                validityXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._startDate, this.ValidStartDate.Value.ToString(ResourceStrings2.DecodeString(1197436137), System.Globalization.CultureInfo.InvariantCulture)));
            }
            if (this.ValidEndDate != null)
            {
                validityXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._endDate, this.ValidEndDate.Value.ToString(ResourceStrings2.DecodeString(1197436137), System.Globalization.CultureInfo.InvariantCulture)));
            }

            XElement subscriptionXElement = new XElement(LicenseSchema.LicenseXmlNames.subscription);
            licenseXElement.Add(subscriptionXElement);
            subscriptionXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._startDate, this.SubscriptionStartDate.ToString(ResourceStrings2.DecodeString(1197436137), System.Globalization.CultureInfo.InvariantCulture)),
                                     new XAttribute(LicenseSchema.LicenseXmlNames._endDate, this.SubscriptionEndDate.ToString(ResourceStrings2.DecodeString(1197436137), System.Globalization.CultureInfo.InvariantCulture)));

            XElement productXElement = new XElement(LicenseSchema.LicenseXmlNames.product);
            licenseXElement.Add(productXElement);
            productXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._id, this.ProductId));

            XElement holderXElement = new XElement(LicenseSchema.LicenseXmlNames.holder);
            licenseXElement.Add(holderXElement);
            holderXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._id, this.HolderId),
                               new XAttribute(LicenseSchema.LicenseXmlNames._name, this.HolderName),
                               new XAttribute(LicenseSchema.LicenseXmlNames._address, this.HolderAddress));

            XElement detailsXElement;
            // Empty details are left out, so reading the file back gives null Details rather than
            // an empty string.
            if (!string.IsNullOrEmpty(this.Details))
            {
                detailsXElement = new XElement(LicenseSchema.LicenseXmlNames.details, this.Details);
                licenseXElement.Add(detailsXElement);
            }

            if (!string.IsNullOrEmpty(this.Version))
            {                
                XElement versionXElement = new XElement(LicenseSchema.LicenseXmlNames.version);
                licenseXElement.Add(versionXElement);
                versionXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._number, this.Version));
            }

            // An empty parts collection is not written and reads back as null.
            if (this.LicenseParts != null && this.LicenseParts.Count > 0)
            {
                XElement licensePartsXElement = new XElement(LicenseSchema.LicenseXmlNames.licenseParts);
                licenseXElement.Add(licensePartsXElement);

                foreach (var licensePart in this.LicenseParts)
                {
                    XElement licensePartXElement = new XElement(LicenseSchema.LicenseXmlNames.licensePart);
                    licensePartXElement.Add(new XAttribute(LicenseSchema.LicenseXmlNames._id, licensePart.Id),
                                            new XAttribute(LicenseSchema.LicenseXmlNames._name, licensePart.Name),
                                            new XAttribute(LicenseSchema.LicenseXmlNames._quantiy, licensePart.Quantity),
                                            new XAttribute(LicenseSchema.LicenseXmlNames._isFeature, licensePart.IsFeature));
                    licensePartsXElement.Add(licensePartXElement);
                }
            }

            var signedDocument = LicenseSigner.Sign(document.ToXmlDocument(), privateKeyXml);
            return signedDocument.ToXDocument();
        }
        public override void Dispose()
        {
        }
    }
}
