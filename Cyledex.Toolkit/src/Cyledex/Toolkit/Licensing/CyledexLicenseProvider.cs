using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web.Hosting;
using System.IO;
using System.Globalization;
using Cyledex.Xml.Helpers;
#if SL_LICENSING
using Cyledex.Toolkit.Licensing.Toolkit;
#endif

namespace Cyledex.Toolkit.Licensing
{
    /// <summary>
    /// Specifies a custom attribute that indicates the date and time when the license source assembly (file)
    /// was released. This date is used to evaluate the eligibility of updates to the source assembly to use
    /// the already issued license.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    internal class ProductReleaseDateAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the ProductReleaseDateAttribute class which describes
        /// a date when the product has been released.
        /// </summary>
        /// <param name="year">An integer specifying the release year.</param>
        /// <param name="month">An integer specifying the release month.</param>
        /// <param name="day">An integer specifying the release day.</param>
        public ProductReleaseDateAttribute(int year, int month, int day)
        {
            ReleaseDate = new DateTime(year, month, day);
        }

        /// <summary>
        /// Initializes a new instance of the ProductReleaseDateAttribute class which describes
        /// a date when the product has been released.
        /// </summary>
        /// <param name="dateString">A string specifying the release date in invariant culture.</param>
        public ProductReleaseDateAttribute(string dateString)
        {
            ReleaseDate = DateTime.Parse(dateString, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the release date of this verion of the product.
        /// </summary>
        public DateTime ReleaseDate { get; private set; }
    }

    internal abstract class CyledexLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Gets the XmlDocument instance with the contents of the license file to validate.
        /// </summary>
        /// <param name="licensedType">A System.Type representing the type of control or component requesting the license.</param>
        /// <param name="errorMessage">Retrieves any error messages relevant to the retrieving the license file.</param>
        /// <returns>An XmlDocument instance representing the license file contents or null if the file does not exist.</returns>
        protected abstract XmlDocument GetLicenseFile(Type licensedType, out string errorMessage);

        protected abstract bool SupportsEvaluationPeriodWithoutLicense { get; }

        protected abstract CyledexLicense CreateRuntimeLicense(XmlDocument licenseFileXmlDocument);

        protected abstract CyledexLicense CreateDesigntimeLicense(XmlDocument licenseFileXmlDocument);

        protected abstract CyledexLicense CreateDummyTemporaryLicense(Nullable<DateTime> expirationDate);

        /// <summary>
        /// Gets the license for the requested type.
        /// </summary>
        /// <param name="context">A resource location, including custom information established by the designer to control the types of licenses.</param>
        /// <param name="type">A Type representing the type of the component requesting the license.</param>
        /// <param name="instance">The component requestion the license.</param>
        /// <param name="allowExceptions">true to raise a LicenseException if no valid license can be issued; otherwise, false.</param>
        /// <returns></returns>
        public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            try
            {
                return GetLicense_Internal(context, type, instance, allowExceptions);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Gets the license for the requested type.
        /// </summary>
        /// <param name="context">A resource location, including custom information established by the designer to control the types of licenses.</param>
        /// <param name="type">A Type representing the type of the component requesting the license.</param>
        /// <param name="instance">The component requestion the license.</param>
        /// <param name="allowExceptions">true to raise a LicenseException if no valid license can be issued; otherwise, false.</param>
        /// <returns></returns>
        private License GetLicense_Internal(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            CyledexLicense resultLicense;
            string licenseFileInvalidMessage = null;
            resultLicense = null;

            if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                XmlDocument licenseFileXmlDocument = GetLicenseFile(type, out licenseFileInvalidMessage);
                if (!string.IsNullOrEmpty(licenseFileInvalidMessage))
                    throw new LicenseException(type, instance, licenseFileInvalidMessage);


                if (licenseFileXmlDocument == null) //license file is not present
                {
                    if (SupportsEvaluationPeriodWithoutLicense)
                    {
                        Nullable<DateTime> expirationDate;
                        if (!HasEvaluationPeriodExpired(type, out expirationDate, out licenseFileInvalidMessage))
                            resultLicense = CreateDummyTemporaryLicense(expirationDate);
                    }
                    else
                    {
                        licenseFileInvalidMessage = ErrorMessages.LicenseFileNotFound;
                    }

                }
                else if (VerifySignature(licenseFileXmlDocument) == false)
                {
                    licenseFileInvalidMessage = ErrorMessages.LicenseFileIntegrityVerificationFailed;
                }
                else
                {
                    resultLicense = CreateRuntimeLicense(licenseFileXmlDocument);

                    if (resultLicense.ValidEndDate != null)
                    {
                        if (resultLicense.ValidEndDate.Value.Date < DateTime.Now.Date)
                        {
                            licenseFileInvalidMessage = string.Format(ErrorMessages.Format_LicenseFileIsExpired, resultLicense.ValidEndDate.Value.ToShortDateString());
                            resultLicense = null;
                        }
                    }
                    else
                    {
                        if (resultLicense.SubscriptionEndDate < GetProductReleaseDate(type))
                        {
                            licenseFileInvalidMessage = string.Format(ErrorMessages.Format_ReleaseDateIsAfterSubscriptionEndDate, resultLicense.SubscriptionEndDate.ToString("dd-MM-yyyy"), type.Assembly.GetName().Version);
                            resultLicense = null;
                        }

                    }
                }

                if (resultLicense == null)
                    throw new LicenseException(type, instance, licenseFileInvalidMessage);

            }
            else
                resultLicense = CreateDesigntimeLicense(null);

            return resultLicense;
        }

        /// <summary>
        /// Determines whether the evaluation period of the product has expired.
        /// </summary>
        /// <param name="licensedType">A System.Type representing the type of control or component requesting the license.</param>        
        /// <param name="expirationDate">The date when the evalation period expires. If null, the product uses an unlimited trail version.</param>
        /// <param name="errorMessage">Retrieves any error messages relevant to the evaluation period of the product.</param>
        /// <returns>true, if the evaluation period of the product has expired, otherwise false.</returns>
        protected virtual bool HasEvaluationPeriodExpired(Type licensedType, out Nullable<DateTime> expirationDate, out string errorMessage)
        {
            throw new NotSupportedException();
        }

        private DateTime GetProductReleaseDate(Type componentType)
        {
            ProductReleaseDateAttribute releaseDateAttribute = (from ProductReleaseDateAttribute attribute2 in componentType.Assembly.GetCustomAttributes(typeof(ProductReleaseDateAttribute), false) select attribute2).SingleOrDefault();
            if (releaseDateAttribute == null)
                throw new Exception("The product release date could not be determined.");

            return releaseDateAttribute.ReleaseDate;
        }

        private void CheckLicenseFileIntegrity()
        {
        }

        /// <summary>
        /// Assigns the value of licenseFilePath to the value of the path to the license file, discovered from the license sorce class. In the
        /// license source class a directory or a file is specified. A specified file must exist; a specified directory is mapped to a physical path.
        /// </summary>
        /// <param name="licenseFilePath">The path to the license file.</param>
        /// <returns>true if the license file path is specified or the license directory could be mapped, false otherwise.</returns>
        protected bool TryGetLicenseFilePathFromLicenseSourceClass(out string licenseFilePath)
        {
            licenseFilePath = null;

            if (!string.IsNullOrEmpty(TextState.GetFirstValue()))
            {
                Uri licenseFilePathAsUri = new Uri(TextState.GetFirstValue(), UriKind.RelativeOrAbsolute);

                if (licenseFilePathAsUri.IsAbsoluteUri)
                    licenseFilePath = TextState.GetFirstValue();
                else
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly == null)
                        throw new Exception(string.Format(ErrorMessages.Format_LicenseFilePathIsNotAbsoluteAndTheEntryAssemblyCannotBeRecognized));

                    string exeAssemblyDir = System.IO.Path.GetDirectoryName(entryAssembly.Location);
                    licenseFilePath = Path.Combine(exeAssemblyDir, TextState.GetFirstValue());
                }

                if (!File.Exists(licenseFilePath))
                    throw new Exception(string.Format(ErrorMessages.CannotFindLicenseFile4, licenseFilePath));

                return true;
            }
            else if (!string.IsNullOrEmpty(TextState.GetSecondValue()))
            {
                try
                {
                    licenseFilePath = HostingEnvironment.MapPath(TextState.GetSecondValue());
                    return true;
                }
                catch
                {
                }
            }
            else { return false; }


            return false;
        }

        /// <summary>
        /// Verifies that the specified xml document object is signed and signature signs the complete document.
        /// </summary>
        /// <param name="signedXmlDoc">An xml document to be verified.</param>
        /// <returns>True if the verification is successful, false otherwise</returns>
        public static bool VerifySignature(XmlDocument signedXmlDoc)
        {
            if (signedXmlDoc == null)
                throw new Exception(ErrorMessages.ParameterOfTypeXmlDocumentNullError);

            // Without the vendor's public key nothing can be verified, so every licence is refused.
            if (string.IsNullOrEmpty(LicenseSource.RsaPublicKey))
                return false;

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
            try
            {

                rsa.FromXmlString(LicenseSource.RsaPublicKey);
                SignedXml signedXml = new SignedXml(signedXmlDoc);

                try
                {
                    // Find the "Signature" node and create a new XmlNodeList object.
                    XmlNode nodeList = signedXmlDoc.GetElementsByTagName(Identifiers.IDS_SIGNATURE, Identifiers.IDS_HTTPWWW_W3_ORGTR2000_RECXMLDSIG)[0];
                    // Load the signature node.
                    signedXml.LoadXml((XmlElement) nodeList);
                }
                catch
                {
                    //the signature is invalid
                    return false;
                }

                // Check the signature and return the result.
                if (signedXml.CheckSignature(rsa))
                    return true;

                return false;
            }
            finally
            {
                rsa.Dispose();
            }
        }
    }
}
