using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web.Hosting;
using System.IO;
using Cyledex.Xml.Helpers;

namespace Cyledex.Toolkit.Licensing.Toolkit
{
    internal class CyledexToolkitLicenseProvider : CyledexLicenseProvider
    {
        const string LICENSE_FILENAME = "license.lic";
        const int EVALUATION_PERIOD_IN_DAYS = 30;
        public static readonly string DefaultLicenseFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Cyledex\BraroLio\" + LICENSE_FILENAME;

        public static CyledexToolkitBasedSubProduct SubProduct { get; set; }

        protected override CyledexLicense CreateDesigntimeLicense(XmlDocument licenseFileXmlDocument)
        {
            throw new Exception(ErrorMessages.CyledexToolkitLicenseProvider_CreateDesigntimeLicenseNotSupported);
        }

        protected override CyledexLicense CreateRuntimeLicense(XmlDocument licenseFileXmlDocument)
        {
            return CyledexToolkitLicense.FromXElement(licenseFileXmlDocument.ToXDocument().Root);
        }

        protected override CyledexLicense CreateDummyTemporaryLicense(DateTime? expirationDate)
        {

            return CyledexToolkitLicense.CreateNew(LicenseType.Developer, -1, SupportLevel.Standard, string.Empty,
                DateTime.Now, expirationDate, DateTime.Now, DateTime.Now, string.Empty, string.Empty, string.Empty);
        }
        protected override bool SupportsEvaluationPeriodWithoutLicense { get { return true; } }

        protected override bool HasEvaluationPeriodExpired(Type licensedType, out DateTime? expirationDate, out string errorMessage)
        {
            DateTime? installDateOpt = UtilityMethods.GetInstallDate();
            if (installDateOpt.HasValue)
            {
                expirationDate = installDateOpt.Value.AddDays(EVALUATION_PERIOD_IN_DAYS);
                if (expirationDate != null && expirationDate >= DateTime.Now)
                {
                    errorMessage = null;
                    return false;
                }

                if (licensedType == typeof(EngineLicenseManager))
                {
                    errorMessage = null;
                    return false;
                }

                errorMessage = ErrorMessages.LicenseFileExpiredMessage;
                return true;
            }
            else
            {
                if (licensedType == typeof(EngineLicenseManager))
                {
                    expirationDate = DateTime.Now;
                    errorMessage = null;
                    return false;
                }

                errorMessage = ErrorMessages.CannotStartWithoutALicenseMessage;
                expirationDate = new DateTime();
                return true;
            }
        }

        protected override XmlDocument GetLicenseFile(Type licensedType, out string errorMessage)
        {
            string licenseFilePath;
            if (!TryGetLicenseFilePathFromLicenseSourceClass(out licenseFilePath))
            {
                licenseFilePath = DefaultLicenseFilePath;
            }

            errorMessage = null;
            XmlDocument licenseFileXmlDocument = null;

            try
            {
                using (FileStream licenseFile = File.OpenRead(licenseFilePath))
                {

                    licenseFileXmlDocument = new XmlDocument();
                    try
                    {
                        // Load the license document
                        licenseFileXmlDocument.Load(licenseFile);
                        return licenseFileXmlDocument;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ErrorMessages.InvalidLicenseFileMessage + ex.Message;
                        return null;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // the license file is not found.
                return null;
            }
            catch (DirectoryNotFoundException ex)
            {
                // the license directory does not exist.
                if (licensedType != typeof(EngineLicenseManager))
                {
                    errorMessage = ErrorMessages.InvalidLicenseDirectoryMessage + ex.Message;
                }
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = ErrorMessages.NoAccessToLicenseFileMessage + ex.Message;
                return null;
            }
            catch (Exception ex)
            {
                errorMessage = ErrorMessages.LicenseFileCannotBeLocatedMessage + ex.Message;
                return null;
            }
        }
    }
}
