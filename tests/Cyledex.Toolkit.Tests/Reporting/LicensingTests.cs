using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Cyledex.Toolkit.Licensing;
using Cyledex.Toolkit.Licensing.Toolkit;
using Xunit;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// The licence check: the vendor's public key is not in the sources, so no licence file is
    /// accepted; without a file, the 30-day evaluation runs from the install date in the registry.
    /// </summary>
    public class LicensingTests
    {
        private sealed class Probe : CyledexToolkitLicenseProvider
        {
            public bool Expired(Type type, out DateTime? expirationDate, out string message) => HasEvaluationPeriodExpired(type, out expirationDate, out message);
        }

        private sealed class LicensedComponent
        {
        }

        private static XmlDocument SignedDocument()
        {
            var document = new XmlDocument();
            document.LoadXml("<license><holder name='Ada' /></license>");
            using (var rsa = new RSACryptoServiceProvider(2048))
                return LicenseSigner.Sign(document, rsa.ToXmlString(true));
        }

        [Fact]
        public void NoLicenceFileAndNoInstallDateMeansNoLicence()
        {
            TextState.AssignFirstValue(null);
            TextState.AssignSecondValue(null);
            var provider = new CyledexToolkitLicenseProvider();
            var error = Assert.Throws<LicenseException>(() => provider.GetLicense(LicenseManager.CurrentContext, typeof(LicensedComponent), null, true));
            // The default licence folder is missing here, or holds no file (MONO_IOMAP decides which).
            Assert.True(error.Message.StartsWith(ErrorMessages.CannotStartWithoutALicenseMessage)
                || error.Message.StartsWith(ErrorMessages.InvalidLicenseDirectoryMessage), error.Message);
        }

        [Fact]
        public void ALicenceFileIsRefusedAtItsSignature()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lic");
            SignedDocument().Save(path);
            try
            {
                TextState.AssignFirstValue(path);
                var provider = new CyledexToolkitLicenseProvider();
                var error = Assert.Throws<LicenseException>(() => provider.GetLicense(LicenseManager.CurrentContext, typeof(LicensedComponent), null, true));
                Assert.Equal(ErrorMessages.LicenseFileIntegrityVerificationFailed, error.Message);
            }
            finally
            {
                TextState.AssignFirstValue(null);
                File.Delete(path);
            }
        }

        [Fact]
        public void EvaluationNeedsTheInstallDate()
        {
            // No product installation here, so the registry has no install date: a component
            // cannot run, while the engine itself gets a licence that ends now.
            Assert.Null(UtilityMethods.GetInstallDate());
            var probe = new Probe();
            Assert.True(probe.Expired(typeof(LicensedComponent), out _, out string message));
            Assert.Equal(ErrorMessages.CannotStartWithoutALicenseMessage, message);
            Assert.False(probe.Expired(typeof(EngineLicenseManager), out DateTime? engineEnd, out string engineMessage));
            Assert.Null(engineMessage);
            Assert.True(engineEnd <= DateTime.Now);
        }

        [Theory]
        [InlineData(0, 1, 0, "DGU1PUPLS")]
        [InlineData(1, 1, 1, "DGU1PUILE")]
        [InlineData(2, 10, 0, "DGU1DUDLS")]
        [InlineData(3, 10, 0, "DGU1DUILS")]
        [InlineData(4, 25, 1, "DGU025UPLE")]
        public void LicenceCodesReadBack(int licenseType, int users, int supportLevel, string code)
        {
            // Developer, DeveloperOEM, Team, TeamOEM, EndUser; Standard, Enhanced (internal enums).
            var type = (LicenseType)licenseType;
            var support = (SupportLevel)supportLevel;
            Assert.Equal(code, CyledexToolkitLicense.CalculateCode(type, users, support));
            CyledexToolkitLicense.ParseCode(out LicenseType parsedType, out int parsedUsers, out _, out SupportLevel parsedSupport, code);
            Assert.Equal(type, parsedType);
            Assert.Equal(users, parsedUsers);
            Assert.Equal(support, parsedSupport);
        }

        [Fact]
        public void AnUnknownLicenceCodeIsRefused()
        {
            var error = Assert.Throws<Exception>(() => CyledexToolkitLicense.ParseCode(out _, out _, out _, out _, "XYZ"));
            Assert.Contains("XYZ", error.Message);
        }
    }
}
