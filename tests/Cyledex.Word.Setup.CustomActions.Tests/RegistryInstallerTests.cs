using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Cyledex.Word.Setup.CustomActions;
using Microsoft.Win32;
using Xunit;

namespace Cyledex.Word.Setup.CustomActions.Tests
{
    public class RegistryInstallerTests
    {
        private const string ProductCode = "{7E3A1C55-0D7B-4C9E-9B0E-2F4B8A61C0D1}";

        static RegistryInstallerTests()
        {
            // Mono emulates HKLM in a folder; point it at a temporary one before the first registry access.
            string root = Path.Combine(Path.GetTempPath(), "cyledex-registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", root);
        }

        // Mono's Installer.Install does not raise the after-install step that the Windows installer runs.
        private sealed class InstallerRun : RegistryInstaller
        {
            public InstallerRun()
            {
                Context = new InstallContext();
                Context.Parameters["ProductCode"] = ProductCode;
            }

            public void Run(IDictionary state)
            {
                Install(state);
                OnAfterInstall(state);
            }
        }

        [Fact]
        public void InstallWritesInstallDateAndFirstInstallMinutes()
        {
            using (Registry.LocalMachine.CreateSubKey(@"SOFTWARE\BelneVo\Cyledex")) { }

            new InstallerRun().Run(new Hashtable());

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BelneVo\Cyledex"))
                Assert.NotNull(key.GetValue("InstallDate"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\AppID\" + ProductCode))
            {
                long minutes = Convert.ToInt64(key.GetValue("Item1"));
                Assert.InRange(minutes, (long)(DateTime.Now.AddMinutes(-5) - new DateTime(2000, 1, 1)).TotalMinutes,
                    (long)(DateTime.Now - new DateTime(2000, 1, 1)).TotalMinutes);
            }
        }

        [Fact]
        public void InstallFailsWithoutTheProductKey()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\BelneVo\Cyledex", false);

            Exception error = Assert.ThrowsAny<Exception>(() => new InstallerRun().Run(new Hashtable()));
            Assert.Contains("Registry path doesn't exist", error.ToString());
        }
    }
}
