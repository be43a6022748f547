using System;
using System.Xml;

namespace Cyledex.Licensing
{
    /// <summary>
    /// Represents a license for Cyledex Toolkit for Word.
    /// </summary>
    public class CyledexToolkitWordLicense : CyledexLicense
    {
        public CyledexToolkitWordLicense(XmlDocument licenseXml, DateTime? expirationDate)
            : base(licenseXml, expirationDate, CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord)
        {
        }
    }
}
