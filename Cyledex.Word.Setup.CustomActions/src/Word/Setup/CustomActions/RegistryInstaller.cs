/*
 * Writes timestamps into the local machine registry during setup. The installer framework calls
 * Install, which first runs the base logic and then records the current time under a vendor key
 * that must already exist. OnAfterInstall creates a key named after the ProductCode parameter and
 * stores a minute count in it, but only when that key is absent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;

namespace Cyledex.Word.Setup.CustomActions
{
    /// <summary>
    ///     This class is used to install registry entries during setup. 
    /// </summary>
    [RunInstaller(true)]
    public class RegistryInstaller : Installer
    {
        #region private constants

        private const string REGISTRY_KEY_PATH = @"SOFTWARE\BelneVo\Cyledex";

        private const string ENTRY_INSTALL_DATE = "InstallDate";

        #endregion
        #region private fields
        
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #region ctor

        public RegistryInstaller()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Implements the installation behavior for the component.
        /// </summary>
        /// <param name="stateSaver">An IDictionary used to save information needed to perform a commit, rollback, or uninstall operation.</param>
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // Installer.Install calls OnAfterInstall itself, so the ProductCode key is written
            // before InstallDate below.
            base.Install(stateSaver);

            RegistryKey hklm = Registry.LocalMachine;
            // OpenSubKey returns null for a missing key instead of creating it, and
            // ReadWriteSubTree opens it for writing.
            RegistryKey rkBelneVo = hklm.OpenSubKey(REGISTRY_KEY_PATH, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (rkBelneVo == null)
            {
                throw new Exception("Registry path doesn't exist");
            }
            
            // A DateTime is not a registry type, so it is stored as a string from ToString, which
            // follows the current culture.
            rkBelneVo.SetValue(ENTRY_INSTALL_DATE, DateTime.Now);
        }

        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            string regPath = @"SOFTWARE\Classes\AppID\" + Context.Parameters["ProductCode"];
            RegistryKey rkBelneVo = Registry.LocalMachine.OpenSubKey(regPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
            // An existing key is left as it is, so running setup again keeps the first value.
            if (rkBelneVo == null)
            {
                rkBelneVo = Registry.LocalMachine.CreateSubKey(regPath);
                // The cast drops partial minutes: a time exactly one day after the base date gives
                // 1440.
                rkBelneVo.SetValue("Item1", (long) ((DateTime.Now - new DateTime(2000, 1, 1)).TotalMinutes),
                    RegistryValueKind.QWord);
            }

            base.OnAfterInstall(savedState);
        }
    }
}
