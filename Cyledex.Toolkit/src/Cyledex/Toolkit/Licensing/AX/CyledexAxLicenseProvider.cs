using System;
using System.IO;

using System.Xml;
using System.Xml.XPath;

using System.Web.Hosting;

using Cyledex.Xml.Helpers;
using Cyledex.Toolkit.Licensing;

namespace Cyledex.Toolkit.Licensing.AX
{
    internal class CyledexAxLicenseProvider : CyledexLicenseProvider
    {
        public CyledexAxLicenseProvider()
        {
        }

        /// <summary>
        /// This provider only supports runtime licenses. Design-time requests always throw.
        /// </summary>
        protected override CyledexLicense CreateDesigntimeLicense(XmlDocument licenseFileXmlDocument)
        {
            throw new Exception(ResourceStrings2.DecodeString(1197434615));
        }

        protected override CyledexLicense CreateRuntimeLicense(XmlDocument licenseFileXmlDocument)
        {
            return CyledexAxLicense.FromXElement(licenseFileXmlDocument.ToXDocument().Root);
        }

        protected override CyledexLicense CreateDummyTemporaryLicense(DateTime? expirationDate)
        {
            // No dummy temporary license is issued. Together with the false value below, the
            // product cannot run without a license file.
            throw new Exception(ResourceStrings2.DecodeString(1197434419));
        }

        protected override bool SupportsEvaluationPeriodWithoutLicense
        {
            get { return false; }
        }

        /// <summary>
        /// A missing file returns null with errorMessage still null, so the caller can tell "no
        /// license" apart from "license unreadable".
        /// </summary>
        protected override XmlDocument GetLicenseFile(Type licensedType, out string errorMessage)
        {
            errorMessage = null;

            // The path is relative to the web application. Outside an ASP.NET host MapPath can
            // return null, and that case falls into the last catch.
            string licenseFilePath = HostingEnvironment.MapPath(ResourceStrings2.DecodeString(1197434441));
            XmlDocument licenseFileXmlDocument = null;
            try
            {
                using (FileStream licenseFileStream = File.OpenRead(licenseFilePath))
                {
                    licenseFileXmlDocument = new XmlDocument();
                    // The inner catch reports XML load failures separately from file-access
                    // failures.
                    try
                    {
                        licenseFileXmlDocument.Load(licenseFileStream);
                        return licenseFileXmlDocument;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ResourceStrings2.DecodeString(1197434786) + ex.Message;
                        return null;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException ex4)
            {
                errorMessage = ResourceStrings2.DecodeString(1197434782) + ex4.Message;
                return null;
            }
            catch (UnauthorizedAccessException ex5)
            {
                errorMessage = ResourceStrings2.DecodeString(1197434817) + ex5.Message;
                return null;
            }
            catch (Exception ex6)
            {
                errorMessage = ResourceStrings2.DecodeString(1197434733) + ex6.Message;
                return null;
            }
        }
    }
}
