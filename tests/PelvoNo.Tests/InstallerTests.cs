using System;
using System.Collections.Generic;
using Burn;
using PelvoNo;
using PelvoNo.DialogModel;
using PelvoNo.UserInterface;
using Xunit;

namespace PelvoNo.Tests
{
    public class InstallerTests
    {
        private readonly CustomBootstrapperApplication _application = new CustomBootstrapperApplication();
        private readonly BurnEngine _engine;

        public InstallerTests()
        {
            _engine = new BurnEngine(_application, new Version(2, 0, 0, 0));
            _engine.Variables["ProductName"] = "Reporting";
            _engine.Variables["InstallDir"] = @"C:\Program Files\Reporting";
        }

        private InstallerViewModel StartInstaller()
        {
            var model = new InstallerViewModel(_application, IntPtr.Zero, () => { });
            model.Start();
            return model;
        }

        [Fact]
        public void InstallWalksThePagesInOrder()
        {
            var model = StartInstaller();
            var pages = new List<Dialog> { model.CurrentDialog };
            model.GoNext();
            pages.Add(model.CurrentDialog);
            Assert.False(model.Next.IsEnabled);
            model.Data.TermsAccepted = true;
            Assert.True(model.Next.IsEnabled);
            while (model.CurrentDialog != Dialog.Exit)
            {
                model.GoNext();
                pages.Add(model.CurrentDialog);
            }

            Assert.Equal(new[] { Dialog.Welcome, Dialog.Eula, Dialog.InstallDir, Dialog.ReadyToInstall, Dialog.Exit }, pages);
            Assert.IsType<ExitDialogView>(model.CurrentDialog.View);
            Assert.Equal(new Version(2, 0, 0, 0), _engine.InstalledVersion);
            Assert.Equal(100, model.Data.Progress);
            Assert.True(model.Finish.IsVisible && !model.Next.IsVisible && !model.Back.IsVisible);
        }

        [Fact]
        public void OlderVersionMustBeUninstalledFirst()
        {
            _engine.InstalledVersion = new Version(1, 5, 0, 0);
            var model = StartInstaller();
            Assert.Same(Dialog.UninstallOlderVersionFirst, model.CurrentDialog);
            Assert.True(model.Finish.IsVisible && !model.Next.IsVisible);
        }

        [Fact]
        public void InstallerDataReadsAndWritesTheBundleVariables()
        {
            var data = new InstallerData(_application);
            var changed = new List<string>();
            data.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            Assert.Equal("Reporting Setup", data.InstallerTitle);
            data.InstallDir = @"D:\Apps";
            data.ProductVersion = "2.0";

            Assert.Equal(@"D:\Apps", _engine.Variables["InstallDir"]);
            Assert.Equal("2.0", data.ProductVersion);
            Assert.Equal("", data.SurveyUrl);
            Assert.Equal(new[] { "InstallDir", "ProductVersion" }, changed);
            Assert.True(data.LaunchExampleBrowser);
        }
    }
}
