using System;
using System.ComponentModel;
using Cyledex.Utilities;
using Microsoft.Office.Core;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// The add-in Excel loads: on start-up it checks the licence and starts the <see cref="ExcelApplicationController"/>.
    /// </summary>
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        private AddInRibbon _ribbon;

        internal ExcelApplicationController ApplicationController { get; private set; }

        internal bool HasShutdown { get; private set; }

        /// <summary>
        /// Excel asks for the ribbon before the Startup event.
        /// </summary>
        protected override IRibbonExtensibility CreateRibbonExtensibilityObject() => _ribbon = new AddInRibbon();

        /// <summary>
        /// The controller is licensed (<see cref="LicenseProviderAttribute"/> on it): without a licence the add-in does not start.
        /// </summary>
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            LicenseManager.Validate(typeof(ExcelApplicationController));
            ApplicationController = new ExcelApplicationController(Application, Globals.Factory, CustomTaskPanes, _ribbon.RefreshUI);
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

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Excel.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Excel.ApplicationFactory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        private void InternalStartup()
        {
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            Globals.ThisAddIn = this;
            CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        protected override void FinishInitialization()
        {
            InternalStartup();
            OnStartup();
        }

        protected override void InitializeDataBindings()
        {
            BeginInit();
            CustomTaskPanes.BeginInit();
            CustomTaskPanes.EndInit();
            EndInit();
        }

        protected override void OnShutdown()
        {
            CustomTaskPanes.Dispose();
            base.OnShutdown();
        }

        #endregion
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory { get; set; }
    }
}
