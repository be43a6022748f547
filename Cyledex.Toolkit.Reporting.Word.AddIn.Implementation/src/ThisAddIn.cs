using System;
using System.ComponentModel;
using Cyledex.Utilities;
using Microsoft.Office.Core;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// The add-in Word loads: on start-up it checks the licence and starts the <see cref="WordApplicationController"/>.
    /// </summary>
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        private AddInRibbon _ribbon;

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Word.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Word.ApplicationFactory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        internal WordApplicationController ApplicationController { get; private set; }

        internal bool HasShutdown { get; private set; }

        /// <summary>
        /// Word asks for the ribbon before the Startup event.
        /// </summary>
        protected override IRibbonExtensibility CreateRibbonExtensibilityObject() => _ribbon = new AddInRibbon();

        /// <summary>
        /// The controller is licensed (<see cref="LicenseProviderAttribute"/> on it): without a licence the add-in does not start.
        /// </summary>
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            LicenseManager.Validate(typeof(WordApplicationController));
            ApplicationController = new WordApplicationController(Application, Globals.Factory, CustomTaskPanes, _ribbon.RefreshUI);
            // The live preview regenerates on the host's keyboard and mouse input (hooks on this, the host's UI thread).
            WindowsMessageMonitor.SetWindowsHooks();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            HasShutdown = true;
            if (ApplicationController != null)
                WindowsMessageMonitor.UnhookWindowsHooks();
        }

        #region VSTO generated code

        /// <summary>
        /// Overriding the initialization to capture the application object.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Word.Application>(typeof(Word.Application), "Application");
            Globals.ThisAddIn = this;
            CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        /// <summary>
        /// Hooks the Startup and Shutdown handlers and raises Startup.
        /// </summary>
        protected override void FinishInitialization()
        {
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
            OnStartup();
        }

        /// <summary>
        /// Releases resources before the add-in is shut down.
        /// </summary>
        protected override void OnShutdown()
        {
            ((IDisposable)CustomTaskPanes).Dispose();
            base.OnShutdown();
        }

        #endregion
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Word.ApplicationFactory Factory { get; set; }
    }
}
