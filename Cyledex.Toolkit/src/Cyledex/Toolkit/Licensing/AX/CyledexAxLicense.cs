using System;
using System.IO;

using System.Xml;
using System.Xml.Linq;

using Cyledex.Toolkit.Licensing;

using Cyledex.Xml.Helpers;
using System.Xml.XPath;

namespace Cyledex.Toolkit.Licensing.AX
{
    internal class CyledexAxLicense : CyledexLicense
    {
        private const  string PRODUCT_ID = "CyledexAX";

        private CyledexAxLicense(LicenseType licenseType, int serversCount, int designersCount, string details,
            DateTime issuedDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string holderId, string holderName, string holderAddress, CyledexLicenseParts licenseParts)
            : base(Guid.NewGuid().ToString(), string.Empty, string.Empty, details, 
                issuedDate, issuedDate, validEndDate, subscriptionStartDate, subscriptionEndDate, 
                ResourceStrings2.DecodeString(1197433719), holderId, holderName, holderAddress, licenseParts)
        {
        }

        public CyledexAxLicense(XElement licenseFileXElement) : base(licenseFileXElement)
        {
            // A file written for another product is refused here, before any code parsing, so its
            // code prefixes are never read as this product's.
            if (!ProductId.Equals(ResourceStrings2.DecodeString(1197433719)))
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433669), ResourceStrings2.DecodeString(1197433719)));
            }

            // The prefix remaps must run before ParseCode. ParseCode reads the type from the first
            // four characters of the rewritten Code, so the remapped prefix decides the final
            // Type.
            if (Code.StartsWith(ResourceStrings2.DecodeString(1197432987)))
            {
                // Replace swaps every match in the code, not only the leading one. The new prefix
                // is one that ParseCode recognises.
                Code = Code.Replace(ResourceStrings2.DecodeString(1197432987), ResourceStrings2.DecodeString(1197432982));
                Type = LicenseType.Partner;
            }

            // This check runs on the already rewritten Code. A result from the first remap can
            // therefore be remapped again if it starts with this prefix.
            if (Code.StartsWith(ResourceStrings2.DecodeString(1197433069)))
            {
                Code = Code.Replace(ResourceStrings2.DecodeString(1197433069), ResourceStrings2.DecodeString(1197433080));
                Type = LicenseType.Production;
            }

            // Name is taken from Type as it stands at this point: the remapped type, or the
            // default value if no remap applied. The Type that ParseCode assigns below does not
            // change Name.
            Name = LicenseTypeNames.GetLicenseName(Type);

            // The version passed here is a fixed value, not this license's Version.
            ParseCode(out var licenseType, out var serversCount, out var designersCount, Code, ResourceStrings2.DecodeString(1197373585));
            Type = licenseType;
            ServersCount = serversCount;
            DesignersCount = designersCount;
        }

        /// <summary>
        /// Builds a license ready for signing. Code is derived from the type, the counts and the
        /// Version that the base constructor set, because the constructor has to run before Version
        /// exists.
        /// </summary>
        public static CyledexAxLicense CreateNew(LicenseType licenseType, int serversCount, int designersCount, string details, 
            DateTime issuedDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate, 
            string holderId, string holderName, string holderAddress, CyledexLicenseParts licenseParts = null)
        {
            var license = new CyledexAxLicense(licenseType, serversCount, designersCount, details, issuedDate, validEndDate, 
                subscriptionStartDate, subscriptionEndDate, holderId, holderName, holderAddress, licenseParts);
            license.Code = CalculateCode(licenseType, serversCount, designersCount, license.Version);
            license.Type = licenseType;
            license.ServersCount = serversCount;
            license.DesignersCount = designersCount;
            license.Name = LicenseTypeNames.GetLicenseName(license.Type);
            // Development and Test are refused, as is any value not listed. Only Evaluation,
            // Production, Partner and FreeEditionWithPaidSupport are returned, so a new license
            // can never carry the two internal types.
            switch (license.Type)
            {
                case LicenseType.Development:
                case LicenseType.Test:
                    // Both refused cases report Development in the message, even when Test was
                    // requested.
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433079), LicenseType.Development));
                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197432879), license.Type));
                case LicenseType.Evaluation:
                case LicenseType.Production:
                case LicenseType.Partner:
                case LicenseType.FreeEditionWithPaidSupport:
                    return license;
            }
        }

        public static CyledexAxLicense FromFile(string filename)
        {
            // Empty and null are both rejected, before any file-system call.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(ResourceStrings2.DecodeString(1197432844), ResourceStrings2.DecodeString(1197432859));
            }

            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(ResourceStrings2.DecodeString(1197432933) + filename + ResourceStrings2.DecodeString(1197432898), filename);
            }

            // FileShare.Read lets other readers open the file while it is parsed. The stream is
            // disposed once FromStream returns, and parsing is complete by then.
            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return FromStream(fileStream);
            }
        }

        public static CyledexAxLicense FromStream(Stream licenseStream)
        {
            if (licenseStream == null)
            {
                throw new ArgumentNullException(ResourceStrings2.DecodeString(1197433258), ResourceStrings2.DecodeString(1197433249));
            }

            XmlDocument licenseFileXmlDocument = new XmlDocument();
            // Malformed XML is wrapped in one general exception that keeps the parser error as the
            // inner exception.
            try
            {
                licenseFileXmlDocument.Load(licenseStream);
            }
            catch (Exception ex)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197433239), ex);
            }

            return FromXElement(licenseFileXmlDocument.ToXDocument().Root);
        }

        public static CyledexAxLicense FromXElement(XElement licenseFileXElement)
        {
            return new CyledexAxLicense(licenseFileXElement);
        }

        public LicenseType Type { get; private set; }

        [Obsolete("The server count is now part of LicenseParts.")]
        public int ServersCount { get; private set; }

        [Obsolete("The server count is now part of LicenseParts.")]
        public int DesignersCount { get; private set; }

        /// <summary>
        /// For the one matching version, the code is the prefix plus a fixed suffix and the counts
        /// are ignored. Any other version, including null or empty, gives the formatted code with
        /// the server and designer counts.
        /// </summary>
        public static string CalculateCode(LicenseType licenseType, int serversCount, int designersCount, string licenseVersion = "1.0")
        {
            string text;
            // Every known type maps to its own prefix. Any other enum value throws, so no code is
            // produced for it.
            switch (licenseType)
            {
                case LicenseType.Development:
                    text = LicenseTypeNames.GetCodePrefix(licenseType);
                    break;
                case LicenseType.Test:
                    text = LicenseTypeNames.GetCodePrefix(licenseType);
                    break;
                case LicenseType.Evaluation:
                    text = LicenseTypeNames.GetCodePrefix(licenseType);
                    break;
                case LicenseType.Production:
                    text = LicenseTypeNames.GetCodePrefix(licenseType);
                    break;
                case LicenseType.Partner:
                    text = LicenseTypeNames.GetCodePrefix(licenseType);
                    break;
                case LicenseType.FreeEditionWithPaidSupport:
                    text = LicenseTypeNames.GetCodePrefix(licenseType);
                    break;
                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433297), licenseType));
            }

            if (!string.IsNullOrEmpty(licenseVersion) && licenseVersion.Equals(ResourceStrings2.DecodeString(1197433099)))
            {
                return text + ResourceStrings2.DecodeString(1197433089);
            }
            return string.Format(ResourceStrings2.DecodeString(1197433104), text, serversCount, designersCount);
        }

        internal static void ParseCode(out LicenseType licenseType, out int serversCount, out int designersCount, string productCode, string licenseVersion = "1.0")
        {
            if (productCode == null)
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433214)));
            }
            
            // The type prefix is always the first four characters, so a shorter code cannot be
            // classified.
            if (productCode.Length < 4)
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433177), productCode));
            }

            string text = productCode.Substring(0, 4);
            if (text == ResourceStrings2.DecodeString(1197434506))
            {
                licenseType = LicenseType.Evaluation;
            }
            else if (text == ResourceStrings2.DecodeString(1197432987))
            {
                licenseType = LicenseType.Development;
            }
            else if (text == ResourceStrings2.DecodeString(1197433080))
            {
                licenseType = LicenseType.Production;
            }
            else if (text == ResourceStrings2.DecodeString(1197432982))
            {
                licenseType = LicenseType.Partner;
            }
            else if (text == ResourceStrings2.DecodeString(1197434497))
            {
                licenseType = LicenseType.FreeEditionWithPaidSupport;
            }
            else if (text == ResourceStrings2.DecodeString(1197433069))
            {
                licenseType = LicenseType.Test;
            }
            else
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197434524), text));
            }

            // After the prefix, '-' separates the segments. The first character of segments one
            // and two is skipped and the rest is read as a number. Example: "ABCD-s3-d2" gives 3
            // servers and 2 designers.
            string[] array = productCode.Split('-');
            // Missing or empty segments leave the counts at 0.
            serversCount = 0;
            designersCount = 0;
            // A segment of just one character leaves an empty string after the skipped character.
            // That fails TryParse, so the code is rejected.
            if (array.Length >= 2 && !string.IsNullOrEmpty(array[1]) && !int.TryParse(array[1].Substring(1), out serversCount))
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433177), productCode));
            }

            if (array.Length >= 3 && !string.IsNullOrEmpty(array[2]) && !int.TryParse(array[2].Substring(1), out designersCount))
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197433177), productCode));
            }
        }
    }
}
