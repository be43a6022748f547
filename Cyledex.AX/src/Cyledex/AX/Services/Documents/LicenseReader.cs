using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.Toolkit.Licensing;
using Cyledex.Toolkit.Licensing.AX;
using LicenseType = Cyledex.AX.Services.Contracts.Licensing.LicenseType;

namespace Cyledex.AX.Services.Documents
{
    /// <summary>
    /// Reads and checks a Cyledex AX licence file with the licence classes both engines use (the
    /// Legacy engine's build takes them from the NextGen engine).
    /// </summary>
    internal static class LicenseReader
    {
        public static LicenseDataDto Parse(BinaryPayload licenseXml)
        {
            var document = new XmlDocument();
            using (Stream stream = licenseXml.OpenRead())
                document.Load(stream);
            CyledexAxLicense license = CyledexAxLicense.FromXElement(XElement.Parse(document.OuterXml));
#pragma warning disable CS0618
            return new LicenseDataDto
            {
                IsSignatureValid = CyledexLicenseProvider.VerifySignature(document),
                Type = (LicenseType)license.Type,
                ServersCount = license.ServersCount,
                DesignersCount = license.DesignersCount,
#pragma warning restore CS0618
                Version = license.Version,
                LicenseKey = license.LicenseKey,
                Id = license.Id,
                Code = license.Code,
                Name = license.Name,
                Details = license.Details,
                IssuedDate = license.IssuedDate,
                ValidStartDate = license.ValidStartDate,
                ValidEndDate = license.ValidEndDate,
                IsTemporary = license.IsTemporary,
                DaysToExpire = license.DaysToExpire,
                SubscriptionStartDate = license.SubscriptionStartDate,
                SubscriptionEndDate = license.SubscriptionEndDate,
                ProductId = license.ProductId,
                HolderId = license.HolderId,
                HolderName = license.HolderName,
                HolderAddress = license.HolderAddress,
                LicenseParts = license.LicenseParts.Select(p => new LicensePartDto { Id = p.Id, Name = p.Name, Quantity = p.Quantity, IsFeature = p.IsFeature }).ToArray(),
            };
        }
    }
}
