using System;
using System.ComponentModel;
using System.Xml;

namespace Cyledex.Licensing
{
    /// <summary>
    /// Issues the Cyledex license of <see cref="CyledexProduct"/> from the license file at
    /// <see cref="CyledexLicenseConsts.LicenseFilePath"/>; refuses when no valid license can be made.
    /// </summary>
    public class CyledexLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Gets or sets the product the license is issued for.
        /// </summary>
        public static CyledexLicenseConsts.CyledexProducts CyledexProduct { get; set; }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // A missing file or one that fails the schema is read as no license document.
            XmlDocument licenseXml = null;
            if (CyledexLicense.IsTypeOfCyledexLicense(CyledexLicenseConsts.LicenseFilePath))
            {
                licenseXml = new XmlDocument { XmlResolver = null };
                licenseXml.Load(CyledexLicenseConsts.LicenseFilePath);
            }

            try
            {
                return CyledexLicense.GetCyledexLicense(licenseXml, null);
            }
            catch (Exception ex)
            {
                if (allowExceptions)
                    throw new LicenseException(type, instance, ex.Message, ex);
                return null;
            }
        }
    }
}
