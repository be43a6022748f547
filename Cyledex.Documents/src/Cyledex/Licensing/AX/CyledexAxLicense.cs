/*
 * Loads, validates and builds the license for the AX product. Loading runs FromFile to FromStream
 * to FromXElement to the public constructor. The base class parses the XML there, then this class
 * checks the product id, rewrites two code prefixes, and uses ParseCode to set Type and the two
 * counts from the code. CreateNew takes the other route: the private constructor builds the base
 * object, and then the code is calculated from the arguments with CalculateCode. For version
 * "1.0", CalculateCode and ParseCode are inverses, so a calculated code parses back to the same
 * type and counts.
 */
namespace Cyledex.Licensing.AX
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using Cyledex.Xml;

    /// <summary>
    /// The Cyledex AX license.
    /// </summary>
    internal class CyledexAxLicense : CyledexLicense
    {
        private const string PRODUCT_ID = "CyledexAX";

        /// <summary>
        /// Each new license gets a fresh Guid string as its first base argument, and issuedDate is
        /// passed twice. Code, Type and the counts are not set here; CreateNew assigns them right
        /// after construction.
        /// </summary>
        private CyledexAxLicense(LicenseType licenseType, int serversCount, int designersCount,
            string details, DateTime issuedDate, DateTime? validEndDate,
            DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string holderId, string holderName, string holderAddress, CyledexLicenseParts licenseParts)
            : base(Guid.NewGuid().ToString(), string.Empty, string.Empty, details, issuedDate, issuedDate, validEndDate,
                   subscriptionStartDate, subscriptionEndDate, CyledexAxLicense.PRODUCT_ID, holderId, holderName,
                   holderAddress, licenseParts)
        {

        }

        public CyledexAxLicense(XElement licenseFileXElement)
            : base(licenseFileXElement)
        {
            // ProductId is filled by the base constructor from the XML; string.Equals is ordinal
            // and case-sensitive, so any other casing throws.
            if (!ProductId.Equals(CyledexAxLicense.PRODUCT_ID))
            {
                throw new Exception(string.Format("The license file is not for a {0} product.", CyledexAxLicense.PRODUCT_ID));
            }

            // Name is derived below, before ParseCode runs, so it reflects Type as set by these
            // two rewrites.
            if (Code.StartsWith(AX_PARTNER_LICENSE_PREFIX))
            {
                Code = Code.Replace(AX_PARTNER_LICENSE_PREFIX, AX_PARTNER_LICENSE_EDITION_LICENSE_PREFIX);
                Type = LicenseType.Partner;
            }
            // This check runs after the partner rewrite, so it tests the code as already
            // rewritten.
            if (Code.StartsWith(AX_TEST_LICENSE_PREFIX))
            {
                Code = Code.Replace(AX_TEST_LICENSE_PREFIX, AX_LIVE_EDITION_LICENSE_PREFIX);
                Type = LicenseType.Production;
            }

            Name = LicenseTypes.ToDisplayName(Type);

            LicenseType licenseType;
            int serversCount;
            int designersCount;

            // ParseCode reads the rewritten code, so a code that began with the test prefix now
            // parses as Production and the partner prefix parses as Partner; the values assigned
            // below overwrite Type set above.
            ParseCode(out licenseType, out serversCount, out designersCount, Code);

            Type = licenseType;
            ServersCount = serversCount;
            DesignersCount = designersCount;
        }

        /// <summary>
        /// Creates new Cyledex AX license.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <param name="serversCount"></param>
        /// <param name="designersCount"></param>
        /// <param name="details"></param>
        /// <param name="issuedDate"></param>
        /// <param name="validEndDate"></param>
        /// <param name="subscriptionStartDate"></param>
        /// <param name="subscriptionEndDate"></param>
        /// <param name="holderId"></param>
        /// <param name="holderName"></param>
        /// <param name="holderAddress"></param>
        /// <param name="licenseParts"></param>
        /// <returns></returns>
        public static CyledexAxLicense CreateNew(LicenseType licenseType, int serversCount, int designersCount, string details,
            DateTime issuedDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string holderId, string holderName, string holderAddress, CyledexLicenseParts licenseParts = null)
        {
            var license = new CyledexAxLicense(licenseType, serversCount, designersCount, details, issuedDate, validEndDate,
                subscriptionStartDate, subscriptionEndDate, holderId, holderName, holderAddress, licenseParts);

            // license.Version comes from the base object, so a version "2.0" license gets the
            // prefix-plus-placeholder code and not the S/D form.
            license.Code = CalculateCode(licenseType, serversCount, designersCount, license.Version);
            license.Type = licenseType;
            license.ServersCount = serversCount;
            license.DesignersCount = designersCount;
            license.Name = LicenseTypes.ToDisplayName(license.Type);

            // The type is checked only after the object and its code are built; Development and
            // Test both throw, and only the four listed types are returned.
            switch (license.Type)
            {
                case LicenseType.Development:
                    throw new Exception(string.Format("Cannot create a {0} license type. Use Test license type instead.", LicenseType.Development));
                case LicenseType.Test:
                    throw new Exception(string.Format("Cannot create a {0} license type. Use Test license type instead.", LicenseType.Development));
                case LicenseType.Evaluation:
                case LicenseType.Production:
                case LicenseType.Partner:
                case LicenseType.FreeEditionWithPaidSupport:
                    return license;
                default:
                    throw new Exception(String.Format("Unknown license type {0}.", license.Type));
            }
        }

        /// <summary>
        /// Loads a <see cref="CyledexAxLicense"/> from a file.
        /// </summary>
        /// <param name="filename">The file name from which to load the license.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="filename"/> is null or empty.</exception>
        /// <exception cref="FileNotFoundException">If the path contained in <paramref name="filename"/> does not exists.</exception>
        /// <exception cref="LicenseFileParsingException">If the source stream contains a license that cannot be parsed.</exception>
        /// <exception cref="LicenseFileLoadingException">If stream reading error occurs.</exception>
        /// <returns>The loaded license.</returns>
        public static CyledexAxLicense FromFile(string filename)
        {
            // Both checks run before the stream is opened, so callers get ArgumentNullException or
            // FileNotFoundException and not a stream error.
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException("filename", "The argument 'filename' cannot be null or empty.");

            if (!File.Exists(filename))
                throw new FileNotFoundException("File '" + filename + "' does not exist.", filename);

            // FileShare.Read lets other readers open the file at the same time; the stream is
            // disposed after FromStream returns, because parsing finishes inside that call.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return FromStream(fs);
            }
        }

        /// <summary>
        /// Loads a <see cref="CyledexAxLicense"/> from a stream.
        /// </summary>
        /// <param name="licenseStream">The stream from which to load the license.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="licenseStream"/> is <see langword="null" />.</exception> 
        /// <exception cref="LicenseFileParsingException">If the source stream contains a license that cannot be parsed.</exception>
        /// <exception cref="LicenseFileLoadingException">If stream reading error occurs.</exception>
        /// <returns>The loaded license.</returns>
        public static CyledexAxLicense FromStream(Stream licenseStream)
        {
            if (licenseStream == null)
                throw new ArgumentNullException("licenseStream", "The argument 'licenseStream' cannot be null.");

            XmlDocument licenseXmlDoc = new XmlDocument();
            // With no resolver, external entities and DTD references are not fetched while
            // loading.
            licenseXmlDoc.XmlResolver = null;

            try
            {
                licenseXmlDoc.Load(licenseStream);
            }
            catch (Exception ex)
            {
                // Only XML load errors are wrapped here; exceptions from the constructor in
                // FromXElement pass through unwrapped.
                throw new Exception("The license file is either corrupted or invalid.", ex);
            }

            return FromXElement(licenseXmlDoc.ToXDocument().Root);
        }

        /// <summary>
        /// Returns a <see cref="CyledexAxLicense"/>
        /// </summary>
        /// <param name="licenseFileXElement"></param>
        /// <returns></returns>
        public static CyledexAxLicense FromXElement(XElement licenseFileXElement)
        {
            CyledexAxLicense license = new CyledexAxLicense(licenseFileXElement);

            return license;
        }

        /// <summary>
        /// Set only by this class, in the loading constructor and in CreateNew.
        /// </summary>
        public LicenseType Type { get; private set; }

#pragma warning disable 0618
        [Obsolete("The server count is now part of LicenseParts.")]
#pragma warning restore 0618
        public int ServersCount { get; private set; }

#pragma warning disable 0618
        [Obsolete("The server count is now part of LicenseParts.")]
#pragma warning restore 0618
        public int DesignersCount { get; private set; }

        /// <summary>
        /// Builds the code from the type prefix given by LicenseTypes.ToCode. Example: Production
        /// with 2 servers, 5 designers and version "1.0" gives the prefix followed by "-S2-D5".
        /// Version "2.0" gives the prefix followed by "XXXXXXXX" and ignores the counts.
        /// </summary>
        public static string CalculateCode(LicenseType licenseType, int serversCount, int designersCount, string licenseVersion = "1.0")
        {
            string codePrefix;

            // The explicit case list makes any enum value outside these six throw, even if ToCode
            // could map it.
            switch (licenseType)
            {
                case LicenseType.Evaluation:
                case LicenseType.Development:
                case LicenseType.Test:
                case LicenseType.Production:
                case LicenseType.Partner:
                case LicenseType.FreeEditionWithPaidSupport:
                    codePrefix = LicenseTypes.ToCode(licenseType);
                    break;
                default:
                    throw new Exception(string.Format("Unrecognized license type '{0}'.", licenseType));
            }

            // The match is exact and ordinal; null, empty or any other version string falls
            // through to the S/D format.
            if (!string.IsNullOrEmpty(licenseVersion) && licenseVersion.Equals("2.0"))
                return codePrefix + "XXXXXXXX";

            return string.Format("{0}-S{1}-D{2}", codePrefix, serversCount, designersCount);
        }

        /// <summary>
        /// Fills all three out values or throws. The type comes from the first four characters, and
        /// the counts come from the dash-separated segments after them.
        /// </summary>
        internal static void ParseCode(out LicenseType licenseType, out int serversCount, out int designersCount,
            string productCode, string licenseVersion = "1.0")
        {
            if (productCode == null)
            {
                throw new Exception(String.Format("The code format is incorrect for a " +
                    CyledexAxLicense.PRODUCT_ID + "."));
            }

            // Four characters are needed for the Substring(0, 4) below; a shorter code would throw
            // ArgumentOutOfRangeException there.
            if (productCode.Length < 4)
            {
                throw new Exception(String.Format("The code format '{0}' is incorrect.", productCode));
            }

            // Matching is ordinal and case-sensitive on exactly four characters. Here the partner
            // prefix maps to Development, whereas the loading constructor rewrites that prefix
            // before calling.
            switch (productCode.Substring(0, 4))
            {
                case AX_TRIAL_LICENSE_PREFIX:
                    licenseType = LicenseType.Evaluation;
                    break;
                case AX_PARTNER_LICENSE_PREFIX:
                    licenseType = LicenseType.Development;
                    break;
                case AX_LIVE_EDITION_LICENSE_PREFIX:
                    licenseType = LicenseType.Production;
                    break;
                case AX_PARTNER_LICENSE_EDITION_LICENSE_PREFIX:
                    licenseType = LicenseType.Partner;
                    break;
                case AX_FREE_WITH_PAID_SUPPORT_LICENSE_PREFIX:
                    licenseType = LicenseType.FreeEditionWithPaidSupport;
                    break;
                case AX_TEST_LICENSE_PREFIX:
                    licenseType = LicenseType.Test;
                    break;
                default:
                    throw new Exception(string.Format("Unrecognized license code prefix '{0}'.",
                        productCode.Substring(0, 4)));
            }

            // Example: "<prefix>-S2-D5" splits into three segments, and dropping the leading
            // letter of segments 1 and 2 gives 2 servers and 5 designers.
            string[] barCodeParts = productCode.Split('-');

            // Missing or empty segments leave these at zero, as for a version "2.0" code with no
            // dashes; segments past the third are ignored.
            serversCount = 0;
            designersCount = 0;

            // A one-character segment such as "S" leaves an empty string after Substring(1), so
            // TryParse fails and the method throws.
            if (barCodeParts.Length >= 2 && !string.IsNullOrEmpty(barCodeParts[1]) && !int.TryParse(barCodeParts[1].Substring(1), out serversCount))
            {
                throw new Exception(String.Format("The code format '{0}' is incorrect.", productCode));
            }

            if (barCodeParts.Length >= 3 && !string.IsNullOrEmpty(barCodeParts[2]) && !int.TryParse(barCodeParts[2].Substring(1), out designersCount))
            {
                throw new Exception(String.Format("The code format '{0}' is incorrect.", productCode));
            }
        }
    }
}
