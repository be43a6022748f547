namespace Cyledex.Licensing.AX
{
    using System;
    using System.IO;
    using System.Web.Hosting;
    using System.Xml;
    using Cyledex.Xml;

    /// <summary>
    /// The Cyledex AX license provider.
    /// </summary>
    internal class CyledexAxLicenseProvider : CyledexLicenseProvider
    {
        public CyledexAxLicenseProvider()
        {
        }

        /// <summary>
        /// Opens the license file contained in the specified assembly and loads it into an <see cref="XmlDocument"/>.
        /// </summary>
        /// <param name="licensedType">The license type being requested.</param>
        /// <param name="errorMessage">If the license file cannot be loaded, returns a message describing the occurred error.</param>
        /// <returns>An <see cref="XmlDocument"/> object that contains the license file content, or <see langword="null"/> if the license file cannot be loaded or is missing.</returns>
        protected override XmlDocument GetLicenseFile(Type licensedType, out string errorMessage)
        {
            errorMessage = null;

            XmlDocument licenseFileXDoc = null;

            // The license is always read from the standard virtual location of the hosting web
            // application.
            string filePath = HostingEnvironment.MapPath(CyledexAxLicense.LICENSE_FILE_STANDARD_LOCATION);

            try
            {
                using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath))
                {
                    licenseFileXDoc = new XmlDocument();
                    // External DTDs and entities are not resolved when the file is parsed.
                    licenseFileXDoc.XmlResolver = null;

                    try
                    {
                        licenseFileXDoc.Load(fileStream); 
                        return licenseFileXDoc;
                    }
                    catch (Exception ex)
                    {
                        // Parse errors are returned through errorMessage with a null result rather
                        // than thrown.
                        errorMessage = "The license file is either corrupted or invalid: " + ex.Message;
                        return null;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file returns null with errorMessage left null. Every other failure
                // sets a message.
                return null;
            }
            catch (DirectoryNotFoundException ex)
            {
                errorMessage = "The license file cannot be found because the containing directory does not exist: " + ex.Message;
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "The license file cannot be accessed because of missing permissions: " + ex.Message;
                return null;
            }
            catch (Exception ex)
            {
                errorMessage = "Unable to load the license file: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Creates a new license from the provided license file if the license is designtime license. 
        /// This is behavior is specific for each product.
        /// </summary>
        /// <param name="licenseFileXmlDocument"></param>
        /// <returns></returns>
        protected override CyledexLicense CreateDesigntimeLicense(XmlDocument licenseFileXmlDocument)
        {
            // Only runtime licenses are supported for this product.
            throw new Exception("Cyledex AX does not support a designtime license.");
        }

        /// <summary>
        ///  Creates a new license from the provided license file if the license is runtime license. 
        /// This is behavior is specific for each product.
        /// </summary>
        /// <param name="licenseFileXmlDocument"></param>
        /// <returns></returns>
        protected override CyledexLicense CreateRuntimeLicense(XmlDocument licenseFileXmlDocument)
        {
            // Goes through the same constructor as file loading, so the product id check and code
            // parsing apply here too.
            return CyledexAxLicense.FromXElement(licenseFileXmlDocument.ToXDocument().Root);
        }

        /// <summary>
        /// Creates a temporary license for a plugin.
        /// </summary>
        /// <param name="expirationDate">The expiration date of the license. If <see langword="null"/>, the expiration date will 
        /// be calculated based on the documented evaluation period length for the specific product.</param>
        protected override CyledexLicense CreateDummyTemporaryLicense(DateTime? expirationDate)
        {
            // There is no fallback license. Without a license file, loading fails instead of
            // producing a temporary one.
            throw new Exception(
                "Dynamics AX provider doesn't support a runtime license and cannot create a temporary runtime license.");
        }

        protected override bool SupportsEvaluationPeriodWithoutLicense
        {
            get { return false; }
        }
    }
}
