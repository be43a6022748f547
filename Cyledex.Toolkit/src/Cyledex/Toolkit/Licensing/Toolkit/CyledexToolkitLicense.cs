using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Cyledex.Xml.Helpers;
using Cyledex.Toolkit.Licensing.Toolkit.Version2;

namespace Cyledex.Toolkit.Licensing.Toolkit
{
    internal class CyledexToolkitLicense : CyledexLicense
    {
        private const string PRODUCT_ID = "CyledexToolkit";

        private CyledexToolkitLicense(LicenseType licenseType, int endUserLicenseMaxUsers, SupportLevel supportLevel,
        string details, DateTime issuedDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate,
        string holderId, string holderName, string holderAddress)
            : base(Guid.NewGuid().ToString(), string.Empty, string.Empty, details, issuedDate, issuedDate,
            validEndDate, subscriptionStartDate, subscriptionEndDate, PRODUCT_ID, holderId, holderName, holderAddress)
        {
            Type = licenseType;
        }

        public static CyledexToolkitLicense CreateNew(LicenseType licenseType, int endUserLicenseMaxUsers, SupportLevel supportLevel,
            string details, DateTime issuedDate, DateTime? validEndDate, DateTime subscriptionStartDate, DateTime subscriptionEndDate,
            string holderId, string holderName, string holderAddress)
        {
            CyledexToolkitLicense license = new CyledexToolkitLicense(licenseType, endUserLicenseMaxUsers, supportLevel, details, issuedDate, validEndDate, subscriptionStartDate, subscriptionEndDate, holderId, holderName, holderAddress);
            license.Code = CalculateCode(licenseType, endUserLicenseMaxUsers, license.SupportLevel);

            license.Type = licenseType;
            switch (license.Type)
            {
                case LicenseType.Developer:
                    license.Name = "Developer"; license.MaxUsers = 1; license.MaxDeploymentLocations = 1; break;
                case LicenseType.DeveloperOEM:
                    license.Name = "Developer/OEM/ISV"; license.MaxUsers = 1; license.MaxDeploymentLocations = Int32.MaxValue; break;
                case LicenseType.Team:
                    license.Name = "Team"; license.MaxUsers = 10; license.MaxDeploymentLocations = 10; break;
                case LicenseType.TeamOEM:
                    license.Name = "Team/OEM/ISV"; license.MaxUsers = 10; license.MaxDeploymentLocations = Int32.MaxValue; break;
                case LicenseType.EndUser:
                    license.Name = "End-user"; license.MaxUsers = endUserLicenseMaxUsers; license.MaxDeploymentLocations = 0; break;
                default: throw new Exception(string.Format("License type '{0}' is not supported.", license.Type));
            }

            return license;
        }

        public static CyledexToolkitLicense FromXElement(XElement licenseFileXElement)
        {
            if (licenseFileXElement.Name.Namespace.NamespaceName.Equals(Version2.Version2LicenseConstants.LicenseXmlNamespace))
                return FromXElement_CreateFromVersion2LicenseXml(licenseFileXElement);

            return new CyledexToolkitLicense(licenseFileXElement);
        }

        public static CyledexToolkitLicense FromXElement_CreateFromVersion2LicenseXml(XElement version2LicenseFileXElement)
        {
            XmlDocument licenseDocument = version2LicenseFileXElement.ToXmlDocument();
            CyledexToolkitWordLicense version2License = new CyledexToolkitWordLicense(licenseDocument, null);
            int maxUsers = 100;
            int maxDeploymentLocations = 0;
            SupportLevel supportLevel = SupportLevel.Standard;

            string details = string.Empty;

            CyledexToolkitLicense result = new CyledexToolkitLicense((LicenseType)maxUsers,
                maxDeploymentLocations, supportLevel, details,
                version2License.LicenseReleasedDate.Value, version2License.LicenseExpirationDate,
                version2License.SubscriptionStartDate.Value, version2License.SubscriptionEndDate.Value,
                version2License.CustomerName, version2License.CustomerName, version2License.CustomerAdditionalData);

            result.Name = version2License.LicenseName + " Edition";
            result.Code = version2License.LicenseCode;
            return result;
        }

        public LicenseType Type { get; private set; }
        public SupportLevel SupportLevel { get; private set; }
        public int MaxUsers { get; private set; }
        public int MaxDeploymentLocations { get; private set; }

        private CyledexToolkitLicense(XElement licenseFileXElement)
            : base(licenseFileXElement)
        {
            if (ProductId.Equals(PRODUCT_ID) == false)
                throw new Exception(string.Format(ErrorMessages.CyledexToolkitLicense_ConstructorInvalidLicense_, PRODUCT_ID));

            LicenseType licenseType;
            int maxUsers;
            int maxDeploymentLocations;
            SupportLevel supportLevel;
            ParseCode(out licenseType, out maxUsers, out maxDeploymentLocations, out supportLevel, Code);
            Type = licenseType;
            MaxUsers = maxUsers;
            MaxDeploymentLocations = maxDeploymentLocations;
            SupportLevel = supportLevel;
        }

        /// <summary>
        ///  The new license format is: DGU{0|1}U{P|I|DGL}
        ///  D stands for Cyledex
        ///  G stands for product abbreviation
        ///  U indicates End User License, L indicates max deployment locations
        ///  P indicates End User License for a Proprietary Product, I indicated that user is OEM/ISV
        ///  
        /// </summary>
        /// <param name="licenseType"></param>
        /// <param name="endUserLicenseMaxUsers"></param>
        /// <param name="supportType"></param>
        /// <returns></returns>
        public static string CalculateCode(LicenseType licenseType, int endUserLicenseMaxUsers, SupportLevel supportType)
        {
            StringBuilder currentLicenseCodeBuilder = new StringBuilder("DGU");

            if (licenseType >= LicenseType.Developer && licenseType <= LicenseType.TeamOEM)
                currentLicenseCodeBuilder.Append("1");
            else if (licenseType == LicenseType.EndUser)
                currentLicenseCodeBuilder.Append("0");

            string maxUsersFormatted;
            string maxDeploymentLocationsFormatted;
            if (licenseType == LicenseType.EndUser)
            {
                maxUsersFormatted = endUserLicenseMaxUsers == Int32.MaxValue ? "I" : endUserLicenseMaxUsers.ToString();
                maxDeploymentLocationsFormatted = "P";
            }
            else if (licenseType == LicenseType.Developer)
            {
                maxUsersFormatted = "P";
                maxDeploymentLocationsFormatted = "P";
            }
            else if (licenseType == LicenseType.DeveloperOEM)
            {
                maxUsersFormatted = "P";
                maxDeploymentLocationsFormatted = "I";
            }
            else if (licenseType == LicenseType.Team)
            {
                maxUsersFormatted = "D";
                maxDeploymentLocationsFormatted = "D";
            }
            else if (licenseType == LicenseType.TeamOEM)
            {
                maxUsersFormatted = "D";
                maxDeploymentLocationsFormatted = "I";
            }
            else
                throw new Exception(string.Format("Don't know how to format these license type {0}", licenseType));

            currentLicenseCodeBuilder.Append(maxUsersFormatted).Append('U');
            currentLicenseCodeBuilder.Append(maxDeploymentLocationsFormatted).Append('L');

            if (supportType == SupportLevel.Standard)
            {
                currentLicenseCodeBuilder.Append("S");
            }
            else if (supportType == SupportLevel.Enhanced)
            {
                currentLicenseCodeBuilder.Append("E");
            }
            else
                throw new Exception(string.Format("Don't know how to format these support type {0}", supportType));


            return currentLicenseCodeBuilder.ToString();

        }

        /// <summary>
        /// /* license format is: DGU{0|1}U{P|I|DGL}
        /// D stands for Cyledex
        /// G stands for product abbreviation
        /// U indicates End User License, L indicates max deployment locations
        /// P indicates End User License for a Proprietary Product, I indicated that user is OEM/ISV
        /// </summary>
        /// <param name="licenseType"></param>
        /// <param name="maxUsers"></param>
        /// <param name="maxDeploymentLocations"></param>
        /// <param name="productCode"></param>
        internal static void ParseCode(out LicenseType licenseType, out int maxUsers, out int maxDeploymentLocations, out SupportLevel supportLevel, string productCode)
        {
            Regex codeRegex = new Regex(Identifiers.IDS_DGU_0_1_U__U__SL__0_9_D__0_9_D__0_9___0_9__L__S_E_);

            Match result = codeRegex.Match(productCode);
            if (!result.Success)
                throw new Exception(string.Format(ErrorMessages.CyledexToolkitLicense_ParseCodeInvalidCode_, productCode));

            bool endUserLicense = result.Groups[Identifiers.IDS_ENDUSERLICENSE].Value.ToUpper().Equals(Identifiers.IDS_P);
            string supportLevelCode = result.Groups[Identifiers.IDS_SUPPORTLEVEL].Value.ToUpper();
            string numberUsersCode = result.Groups[Identifiers.IDS_NUMBERUSERS].Value.ToLower();
            string numberDeploymentLocationsCode = result.Groups[Identifiers.IDS_NUMBERDEPLOYMENTLOCATIONS].Value.ToLower();

            if (supportLevelCode.Equals("S"))
                supportLevel = SupportLevel.Standard;
            else if (supportLevelCode.Equals("E"))
                supportLevel = SupportLevel.Enhanced;
            else throw new Exception(string.Format("Support level code '{0}' is not supported in Product code '{1}'.", supportLevelCode, productCode));

            if (endUserLicense)
            {
                licenseType = LicenseType.EndUser;

                if (numberUsersCode.Equals("i"))
                    maxUsers = Int32.MaxValue;
                else
                    maxUsers = Int32.Parse(numberUsersCode);

                maxDeploymentLocations = 0;
            }
            else
            {
                if (numberUsersCode.Equals("p") && numberDeploymentLocationsCode.Equals("p"))
                {
                    licenseType = LicenseType.Developer;
                    maxUsers = 1;
                    maxDeploymentLocations = 1;
                }
                else if (numberUsersCode.Equals("p") && (numberDeploymentLocationsCode.Equals("i")))
                {
                    licenseType = LicenseType.DeveloperOEM;
                    maxUsers = 1;
                    maxDeploymentLocations = Int32.MaxValue;
                }
                else if (numberUsersCode.Equals("d") && numberDeploymentLocationsCode.Equals("d"))
                {
                    licenseType = LicenseType.Team;
                    maxUsers = 10;
                    maxDeploymentLocations = 10;
                }
                else if (numberUsersCode.Equals("d") && numberDeploymentLocationsCode.Equals("i"))
                {
                    licenseType = LicenseType.TeamOEM;
                    maxUsers = 10;
                    maxDeploymentLocations = Int32.MaxValue;
                }
                else
                    throw new Exception(string.Format("Number users code '{0}' and number deployment locations code '{1}' are not supported in Product code '{2}'.", numberUsersCode, numberDeploymentLocationsCode, productCode));
            }
        }

        public static bool IsValidLicense(string fileName)
        {

            XElement elem = XElement.Load(fileName);
            try
            {
                if (elem.Name.Namespace.NamespaceName.Equals(Version2LicenseConstants.LicenseXmlNamespace))
                    return Version2.CyledexLicense.IsTypeOfCyledexLicense(fileName);

                new CyledexToolkitLicense(elem);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
