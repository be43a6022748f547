using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Cyledex.Licensing;
using Xunit;

namespace Cyledex.Tests
{
    [LicenseProvider(typeof(CyledexLicenseProvider))]
    public class LicensedComponent
    {
    }

    public class LicenseTests
    {
        [Fact]
        public void LicenseIsRefusedWhenThereIsNoLicenseFile()
        {
            Assert.False(File.Exists(CyledexLicenseConsts.LicenseFilePath));

            var refusal = Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(LicensedComponent)));
            Assert.Contains("Either license or expiration date", refusal.Message);
        }

        [Fact]
        public void FileFailingTheSchemaIsNoLicense()
        {
            var schemas = new XmlSchemaSet();
            foreach (string part in new[] { "A", "B" })
                schemas.Add(null, XmlReader.Create(typeof(CyledexLicense).Assembly.GetManifestResourceStream("Cyledex.Resources.Xml.license_schema.v2.0." + part + ".xsd")));
            schemas.Compile();

            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<cyledex-license xmlns='http://schemas.cyledex.com/licensing/2014/license-schema'><customer-name>X</customer-name></cyledex-license>");
            try
            {
                Assert.False(CyledexLicense.IsTypeOfCyledexLicense(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
