/*
 * Extends the base license for the Word toolkit with an edition and allowed user and site counts.
 * It exposes feature switches: Group, Chart, Sub-document and barcode processing require the
 * Professional edition, and the other elements are always allowed. The value constructor derives
 * the edition, counts and license code from the license name through the shared license model. The
 * XML constructor lets the base class parse the common fields and check the product, then reads
 * the edition and counts from their own elements, with defaults for older files. A null document
 * builds a licenseless trial on the Professional Developer entry.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace Cyledex.Toolkit.Licensing.Toolkit.Version2
{
    /// <summary>
    /// Represents Cyledex Toolkit for Word License
    /// </summary>
    internal class CyledexToolkitWordLicense : CyledexLicense
    {
        /// <summary>
        /// Create a new Cyledex Toolkit for Word License.
        /// </summary>
        /// <param name="customerIdentificationNumber">Customer identification number.</param>
        /// <param name="customerName">Customer name.</param>
        /// <param name="customerAdditionalData">Customer additional data.</param>
        /// <param name="licenseReleasedDate">License released date.</param>
        /// <param name="subscriptionStartDate">Subscription start date.</param>
        /// <param name="subscriptionEndDate">Subscription end date.</param>
        /// <param name="licenseName">Developer license name.</param>
        /// <param name="licenseDurationType">License duration type.</param>
        /// <param name="licenseExpirationDate">License expiration date. Should be set only for evaluation (trial) license.</param>
        public CyledexToolkitWordLicense(
            string customerIdentificationNumber,
            string customerName,
            string customerAdditionalData,
            DateTime licenseReleasedDate,
            DateTime subscriptionStartDate,
            DateTime subscriptionEndDate,
            string licenseName,
            CyledexLicenseConsts.LicenseDurationTypes licenseDurationType,
            DateTime? licenseExpirationDate) : base(
                                                            customerIdentificationNumber,
                                                            customerName,
                                                            customerAdditionalData,
                                                            licenseReleasedDate,
                                                            subscriptionStartDate,
                                                            subscriptionEndDate,
                                                            CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord,
                                                            CyledexLicenseConsts.LICENSE_VERSION_2_0,
                                                            licenseName,
                                                            CreateDtLicenseCode(licenseDurationType, licenseName),
                                                            licenseDurationType,
                                                            licenseExpirationDate)
        {
            // These lookups use the same name as the CreateDtLicenseCode call in the base
            // arguments, so the code, edition and counts agree. A name missing from the model
            // already throws while those base arguments are evaluated, before this body runs.
            CyledexToolkitEdition = GetDtLicenseProductEditionByName(licenseName);
            AllowedUsersNumber = GetDtLicenseAllowedUsersNumberByName(licenseName);
            AllowedSitesNumber = GetDtLicenseAllowedSitesNumberByName(licenseName);
        }

        /// <summary>
        /// Create a new Cyledex Toolkit for Word License from <c>System.Xml.XmlDocument</c> instance.
        /// </summary>
        /// <param name="licenseXml">Deserialized license.</param>
        /// <param name="expirationDate">Expiration date ( for trial license).</param>
        public CyledexToolkitWordLicense(XmlDocument licenseXml, DateTime? expirationDate) : base(licenseXml, expirationDate, CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord)
        {
            // This body runs after the base constructor, which has already thrown if a trial had
            // no expiration date or a document failed the version, duration or product checks.
            if (licenseXml == null)
            {
                //This is trial license
                LicenseName = CyledexLicenseConsts.LicenseNames.PROFESSIONAL_DEVELOPER;
                // Professional Developer with TrialNoLicense traces to "DT-" + "TL-" + "PE-" +
                // "1U" + "1S", giving "DT-TL-PE-1U1S".
                LicenseCode = CreateDtLicenseCode(CyledexLicenseConsts.LicenseDurationTypes.TrialNoLicense, LicenseName);
                // The edition comes from the model entry, so a licenseless trial gets the
                // Professional features.
                CyledexToolkitEdition = GetDtLicenseProductEditionByName(LicenseName);
                AllowedUsersNumber = GetDtLicenseAllowedSitesNumberByName(LicenseName);
                AllowedSitesNumber = GetDtLicenseAllowedSitesNumberByName(LicenseName);
            }
            else
            {
                XmlElement e;
                XmlNamespaceManager nsmmgr = new XmlNamespaceManager(licenseXml.NameTable);
                // The same prefix is registered as in the base constructor, because the edition
                // and count elements are looked up the same way.
                nsmmgr.AddNamespace(@"cyledex.com", @"http://www.w3.org/2001/XMLSchema");

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:CyledexToolkitEdition", nsmmgr);
                // A missing edition element means Professional, the same edition the model gives
                // the default version 1 license name.
                if (e == null)
                {
                    CyledexToolkitEdition = CyledexLicenseConsts.CyledexToolkitEditions.Professional;
                }
                else
                {
                    var editionString = ((XmlText)e.FirstChild).Value;
                    // "Standard" at index 0 maps to Standard and "Professional" at index 1 maps to
                    // Professional, following the enum's declaration order. Any other text,
                    // including a different letter case, throws.
                    if (CyledexLicenseConsts.CyledexToolkitEditionsStrings.Contains(editionString))
                    {
                        CyledexToolkitEdition = (CyledexLicenseConsts.CyledexToolkitEditions)CyledexLicenseConsts.CyledexToolkitEditionsStrings.ToList().IndexOf(editionString);
                    }
                    else
                    {
                        throw new Exception($@"'{editionString}' is not a valid value of the CyledexToolkitEdition element. This may indicate that the license is not a valid Cyledex Toolkit license.");
                    }
                }

                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicensedUsers", nsmmgr);
                // A missing users element means 10 users, and the exact text "unlimited" means no
                // limit (null). Any other text must parse as an int, or the constructor throws; as
                // in the base class, an empty element fails with a NullReferenceException.
                if (e == null)
                {
                    AllowedUsersNumber = 10;
                }
                else if (((XmlText)e.FirstChild).Value == CyledexLicenseConsts.UNLIMITED)
                {
                    AllowedUsersNumber = null;
                }
                else
                {
                    int usersNumber;
                    // int.TryParse accepts surrounding whitespace and a leading sign, so " -3 " is
                    // stored as -3.
                    if (!int.TryParse(((XmlText)e.FirstChild).Value, out usersNumber))
                    {
                        throw new Exception($@"'{((XmlText)e.FirstChild).Value}' is not a valid value of the LicensedUsers element. This may indicate that the license is not a valid Cyledex Toolkit license.");
                    }

                    AllowedUsersNumber = usersNumber;
                }

                // Unlike users, a missing sites element means unlimited, the same as the text
                // "unlimited".
                e = (XmlElement)licenseXml.SelectSingleNode(@"//cyledex.com:LicensedSites", nsmmgr);
                if (e == null)
                {
                    AllowedSitesNumber = null;
                }
                else
                {
                    if (((XmlText)e.FirstChild).Value == CyledexLicenseConsts.UNLIMITED)
                    {
                        AllowedSitesNumber = null;
                    }
                    else
                    {
                        int sitesNumber;
                        // Parsed by the same rules as the users count.
                        if (!int.TryParse(((XmlText)e.FirstChild).Value, out sitesNumber))
                        {
                            throw new Exception($@"'{((XmlText)e.FirstChild).Value}' is not a valid value of the LicensedSites element. This may indicate that the license is not a valid Cyledex Toolkit license.");
                        }

                        AllowedSitesNumber = sitesNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Represents the edition of Cyledex Toolkit for Word for which this license was issued
        /// </summary>
        public CyledexLicenseConsts.CyledexToolkitEditions CyledexToolkitEdition { get; private set; }

        /// <summary>
        /// Licensed users number
        /// </summary>
        public int? AllowedUsersNumber { get; private set; }

        /// <summary>
        /// Licensed sites number
        /// </summary>
        public int? AllowedSitesNumber { get; private set; }

        /// <summary>
        /// Determines whether the license may be used for processing Field elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedFieldElement { get { return true; } }

        /// <summary>
        /// Determines whether the license may be used for processing Image elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedImageElement { get { return true; } }

        /// <summary>
        /// Determines whether the license may be used for processing If elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedIfElement { get { return true; } }

        /// <summary>
        /// Determines whether the license may be used for processing List elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedListlement { get { return true; } }

        /// <summary>
        /// Determines whether the license may be used for processing Summary Field elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedSummaryFieldElement { get { return true; } }

        /// <summary>
        /// Determines whether the license may be used for processing Hyperlink elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedHyperlinkElement { get { return true; } }

        /// <summary>
        /// Determines whether the license may be used for processing Group elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedGroupElement { get { return CyledexToolkitEdition == CyledexLicenseConsts.CyledexToolkitEditions.Professional; } }

        /// <summary>
        /// Determines whether the license may be used for processing Chart elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedChartElement { get { return CyledexToolkitEdition == CyledexLicenseConsts.CyledexToolkitEditions.Professional; } }

        /// <summary>
        /// Determines whether the license may be used for processing Sub-document elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedSubDocumentElement { get { return CyledexToolkitEdition == CyledexLicenseConsts.CyledexToolkitEditions.Professional; } }

        /// <summary>
        /// Determines whether the license may be used for processing barcodes.
        /// </summary>
        /// <value>
        /// <c>true</c> if allowed in licensed mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowedBarcodeElement { get { return CyledexToolkitEdition == CyledexLicenseConsts.CyledexToolkitEditions.Professional; } }

        /// <summary>
        /// Gets allowed users number for the current license.
        /// </summary>
        /// <param name="licenseName">Development license name.</param>
        /// <returns>Allowed users number for the current license.</returns>
        public static int? GetDtLicenseAllowedUsersNumberByName(string licenseName)
        {
            // The name must be a key of CyledexToolkitLicenseModel, or the indexer throws; a null
            // name count is returned as null, meaning unlimited.
            return CyledexLicenseConsts.CyledexToolkitLicenseModel[licenseName].GetAllowedUsersNumber();
        }

        /// <summary>
        /// Gets allowed sites number for the current license.
        /// </summary>
        /// <param name="licenseName">Development license name.</param>
        /// <returns>Allowed sites number for the current license.</returns>
        public static int? GetDtLicenseAllowedSitesNumberByName(string licenseName)
        {
            // Same lookup rules as the users count; the site OEM entries return null here.
            return CyledexLicenseConsts.CyledexToolkitLicenseModel[licenseName].GetAllowedSitesNumber();
        }

        /// <summary>
        /// Gets product edition for the current license.
        /// </summary>
        /// <param name="licenseName">Development license name.</param>
        /// <returns>Product edition for the current license.</returns>
        public static CyledexLicenseConsts.CyledexToolkitEditions GetDtLicenseProductEditionByName(string licenseName)
        {
            // Same lookup rules; the edition stored in the model entry is returned unchanged.
            return CyledexLicenseConsts.CyledexToolkitLicenseModel[licenseName].GetEdition();
        }

        /// <summary>
        /// Creates license code for the current license
        /// </summary>
        /// <param name="licenseDurationType">Duration type.</param>
        /// <param name="licenseName">Development license name.</param>
        /// <returns>License code for the current license.</returns>
        /// <exception cref="Exception">If the license duration type is not supported.</exception>
        public static string CreateDtLicenseCode(CyledexLicenseConsts.LicenseDurationTypes licenseDurationType, string licenseName)
        {
            // Edition and counts come from the model for this name, so the code depends only on
            // the name and the duration type.
            var edition = GetDtLicenseProductEditionByName(licenseName);
            var usersCount = GetDtLicenseAllowedUsersNumberByName(licenseName);
            var sitesCount = GetDtLicenseAllowedSitesNumberByName(licenseName);

            // The code is "DT-", then a duration part, an edition part, the users count and the
            // sites count. For example, Standard Team with Permanent gives "DT-PL-SE-5U5S", and
            // Professional Site OEM with Trial gives "DT-TL-PE-10UunlimS".
            StringBuilder licenseCodeBuilder = new StringBuilder($@"DT-");
            if (licenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.Permanent)
            {
                licenseCodeBuilder.Append($@"PL-");
            }
            else if (licenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.Trial
                || licenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.TrialNoLicense)
            {
                // Both trial kinds share "TL-", so the code does not tell a file-based trial from
                // a licenseless one.
                licenseCodeBuilder.Append($@"TL-");
            }
            else
            {
                // Reached only for a value cast from outside the three declared durations.
                throw new Exception($@"Unsupported license type");
            }

            if (edition == CyledexLicenseConsts.CyledexToolkitEditions.Standard)
            {
                licenseCodeBuilder.Append($@"SE-");
            }
            else if (edition == CyledexLicenseConsts.CyledexToolkitEditions.Professional)
            {
                licenseCodeBuilder.Append($@"PE-");
            }
            else
            {
                // Reached only for a value cast from outside the two declared editions.
                throw new Exception($@"Unsupported license edition");
            }

            if (!usersCount.HasValue)
            {
                // A null users count is written as the fixed text "unlimU" instead of a number.
                licenseCodeBuilder.Append($@"unlimU");
            }
            else
            {
                // Appending the nullable int writes its number, so a count of 5 becomes "5U".
                licenseCodeBuilder.Append(usersCount).Append('U');
            }

            if (!sitesCount.HasValue)
            {
                licenseCodeBuilder.Append($@"unlimS");
            }
            else
            {
                licenseCodeBuilder.Append(sitesCount).Append('S');
            }

            return licenseCodeBuilder.ToString();
        }

        /// <summary>
        /// Adds nothing to the base Dispose, which has nothing to release.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
