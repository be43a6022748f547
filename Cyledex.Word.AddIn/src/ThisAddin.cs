using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Threading;

using Cyledex.Licensing;

using Cyledex.Word.AddIn.Properties;
using System.Windows;
using Cyledex.Word.AddIn.ProductModel;
using Microsoft.Office.Interop.Word;
using Task = System.Threading.Tasks.Task;


namespace Cyledex.Word.AddIn
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// The main add-in class.
    /// </summary>
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [LicenseProvider(typeof(CyledexLicenseProvider))]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        private Dictionary<Document, AddInDocument> _wordToAddInDocumentMappings = new Dictionary<Document, AddInDocument>();

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            //set the product
            CyledexLicenseProvider.CyledexProduct = ProductInfo.This.CyledexProduct; 
            
            HookToEvents();

            Globals.Ribbons.AddInRibbon.Initialize();
        }

        internal bool ValidateLicense()
        {
            try
            {
                // License checking
                LicenseManager.IsLicensed(typeof(ThisAddIn));
                if (ProductInfo.This.LicenseRightsManager.License.IsEvaluationCopy)
                {
                    NotificationBox.ShowWarning(string.Format("The evaluation will expire in {0} day(s).", ProductInfo.This.LicenseRightsManager.License.DaysToExpire));
                }
            }
            catch (LicenseException le)
            {
                NotificationBox.ShowError(le.Message);
                return false;
            }
            catch (Exception e)
            {
                NotificationBox.ShowError("An unknown error occurred while validating the license. Details: " + e.Message);
                return false;
            }

            if (ProductInfo.This.Id == ProductId.ReportBuilderForWord)
            {
                try
                { 
                    // check subscription expiration date
                    CheckAndNotifyUserAboutSubscriptionExpiration();
                }
                catch (Exception e)
                {
                    NotificationBox.ShowError("An unknown error occurred while checking subscription expiration date. Details: " + e.Message);
                }
            }
            return true;
        }

        private void CheckAndNotifyUserAboutSubscriptionExpiration()
        {
            // check if it is reasonable to notify user and let him set check box to not show messages again

            if (ProductInfo.This.LicenseRightsManager.License != null &&
                ProductInfo.This.LicenseRightsManager.License.LicenseDurationType == CyledexLicenseConsts.LicenseDurationTypes.WithExpirationDate &&
                ProductInfo.This.LicenseRightsManager.License.SubscriptionEndDate != null)
            {
                int diffInDays = (ProductInfo.This.LicenseRightsManager.License.SubscriptionEndDate.Value.Date - DateTime.Now.Date).Days;

                if (diffInDays <= 30 && diffInDays >= 0)
                {
                    // if it is a different subscription then forget about "DontShowSubscriptionExpirationDateMessage" setting
                    if (Settings.Default.SubscriptionExpirationDate != ProductInfo.This.LicenseRightsManager.License.SubscriptionEndDate.Value.Date ||
                        !Settings.Default.DontShowSubscriptionExpirationDateMessage)
                    {
                        if (Settings.Default.SubscriptionExpirationDate != ProductInfo.This.LicenseRightsManager.License.SubscriptionEndDate.Value.Date)
                        {
                            Settings.Default.SubscriptionExpirationDate = ProductInfo.This.LicenseRightsManager.License.SubscriptionEndDate.Value.Date;
                            Settings.Default.DontShowSubscriptionExpirationDateMessage = false;
                            Settings.Default.Save();
                        }

                        string msg = string.Format("Subscription will expire in {0} days. Subscription entitles you with an access to all updates, new releases and technical support. On how to renew your subscription visit our web site or contact us.", diffInDays);
                        
                        var notificationBox = new NotificationBox(NotificationType.Warning, msg);
                        notificationBox.IsDontShowThisMessageAgainCheckBoxVisible = true;
                        notificationBox.IsHelpButtonVisible = true;
                        notificationBox.OnHelpButtonClickedCallback = () => Utilities.BrowserHelper.OpenUrl("http://www.vendor.example/purchase/price-list");
                        notificationBox.ShowDialog();
                        if (notificationBox.DontShowThisMessageAgain)
                        {
                            Settings.Default.DontShowSubscriptionExpirationDateMessage = true;
                            Settings.Default.Save();
                        }
                    }
                }
            }
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            //close dispatcher
            Dispatcher.CurrentDispatcher.InvokeShutdown();
        }

        internal IEnumerable<AddInDocument> AddInDocuments
        {
            get
            {
                return _wordToAddInDocumentMappings.Values;
            }
        }

        internal Word.Document ActiveWordDocument
        {
            get
            {
                try
                {
                    if (Application.Documents.Count == 0)
                        return null;

                    return Application.ActiveDocument;
                }
                catch//being defensive in here
                {
                }
                return null;
            }
        }

        internal AddInDocument CurrentAddInDocument
        {
            get 
            {
                if (Application.Documents.Count == 0 || ActiveWordDocument == null)
                    return null;

                if (_wordToAddInDocumentMappings.ContainsKey(ActiveWordDocument))
                    return _wordToAddInDocumentMappings[ActiveWordDocument];

                return null;
            }
        }

        internal void TryMakeDocumentAsExistingTemplateDocument(Word.Document doc)
        {
            if (_wordToAddInDocumentMappings.ContainsKey(doc))
                return;

            CreateAddInDocument(doc);

            Globals.Ribbons.GetRibbon<AddInRibbon>().NotifyDocumentChanged();
        }

        internal void TryMakeDocumentAsNewTemplateDocument(Word.Document doc, ProductId templateProductId)
        {
            if (_wordToAddInDocumentMappings.ContainsKey(doc))
                return;

            CreateAddInDocument(doc, templateProductId);

            Globals.Ribbons.GetRibbon<AddInRibbon>().NotifyDocumentChanged();
        }

        internal void MakeDocumentAsOrdinaryDocument(Word.Document doc)
        {
            var items = Globals.ThisAddIn.CurrentAddInDocument.Regions.SelectMany(r => r.ContentControlContainer.AllContentControls).ToArray();
            RemoveAddInDocument(Application.ActiveDocument);
            Globals.Ribbons.GetRibbon<AddInRibbon>().NotifyDocumentChanged();

            try
            {
                foreach (Word.ContentControl cc in items)
                {
                    cc.Delete(false);
                }
            }
            catch { }
        }

        internal bool IsActiveDocumentTemplate()
        {
            if (Application.Documents.Count == 0)
                return false;

            return _wordToAddInDocumentMappings.ContainsKey(Application.ActiveDocument);
        }

        private void CleanUpWordToAddInDocumentMappings()
        {
            foreach (var kv in _wordToAddInDocumentMappings.ToArray())
            {
                if (!Application.Documents.Cast<Word.Document>().Contains(kv.Key))
                {
                    kv.Value.Dispose();
                    _wordToAddInDocumentMappings.Remove(kv.Key);
                }
            }
        }

        private void Application_DocumentChange()
        {
            CleanUpWordToAddInDocumentMappings();

            if (Application.Documents.Count > 0)
            {
                Document doc = null;
                try
                {
                    doc = Application.ActiveDocument;
                }
                catch { }

                if (doc != null)
                    Application_DocumentOpen(doc);
            }

            //do not let it be called from within the handler
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(Globals.Ribbons.GetRibbon<AddInRibbon>().NotifyDocumentChanged), new object[]{});
        }

        private void Application_DocumentBeforeClose(Document doc, ref bool cancel)
        {
            AddInDocument addindoc;
            if (_wordToAddInDocumentMappings.TryGetValue(doc, out addindoc))
            {
                addindoc.RemoveCustomTaskPanes();
            }
        }

        private void Application_DocumentBeforeSave(Document doc, ref bool saveAsUI, ref bool cancel)
        {
            if (_wordToAddInDocumentMappings.ContainsKey(doc))
            {
                _wordToAddInDocumentMappings[doc].OnWordDocumentBeforeSave();
            }
        }

        private void Application_WindowSelectionChange(Selection selection)
        {
            // The idea is for this to work like regular WindowBeforeDoubleClick, but there is no problem invoking application 
            // functionality automatically after selection change; WindowBeforeDoubleClick generates an exception because it happens when 
            // word is in Edit mode (IsInEditMode)
            // Switching to a different document also fires this event

            //do not let it be called from within the handler
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(OnAfterWindowSelectionChanged), new object[] { });
        }

        private void OnAfterWindowSelectionChanged()
        {
            if (_wordToAddInDocumentMappings.ContainsKey(Application.ActiveDocument))
            {
                _wordToAddInDocumentMappings[Application.ActiveDocument].OnWordDocumentSelectionChange(CurrentAddInDocument.CurrentRange);
            }
        }

        private void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            NotificationBox.ShowError("Unknown error: " + e.Exception.Message + ": " + e.Exception.StackTrace);
            e.Handled = true;
        }

        #region VSTO generated code

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Microsoft.Office.Tools.SmartTagCollection VstoSmartTags;
        internal Word.Application Application;
        private object missing = System.Type.Missing;

        /// <summary>
        /// Creates the add-in.
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="serviceProvider"></param>
        public ThisAddIn(Microsoft.Office.Tools.Word.ApplicationFactory factory, System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        /// <summary>
        /// Called when the add-in is being loaded.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        /// <summary>
        /// Overriding the initialization to capture the application object
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            Application = this.GetHostItem<Word.Application>(typeof(Word.Application), "Application");

            Globals.ThisAddIn = this;

            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeCachedData();
            InitializeControls();
            InitializeComponents();
            InitializeData();
        }

        /// <summary>
        /// Occurs after the Startup event.
        /// </summary>
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        /// <summary>
        /// Initializes data in controls that are bound to cached data.
        /// </summary>
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        /// <summary>
        /// Fills controls with data before they are displayed.
        /// </summary>
        private void InitializeCachedData()
        {
            if (this.DataHost == null)
                return;

            if (this.DataHost.IsCacheInitialized)
                this.DataHost.FillCachedData(this);
        }

        /// <summary>
        /// Fills the local data members with data.
        /// </summary>
        private void InitializeData()
        {
        }

        /// <summary>
        /// Binds controls and components to data contained in other components.
        /// </summary>
        private void BindToData()
        {
        }

        /// <summary>
        /// Starts caching data for the specified member.
        /// </summary>
        /// <param name="MemberName"></param>
        private void StartCaching(string MemberName)
        {
            this.DataHost.StartCaching(this, MemberName);
        }

        /// <summary>
        /// Stops caching data for the specified member.
        /// </summary>
        /// <param name="MemberName"></param>
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        /// <summary>
        /// Returns true if the specified member has cached data.
        /// </summary>
        /// <param name="MemberName"></param>
        /// <returns></returns>
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }

        /// <summary>
        /// Starts the initialization of controls and components that are bound to data.
        /// </summary>
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
            this.VstoSmartTags.BeginInit();
        }

        /// <summary>
        /// Finishes the initialization of controls and components that are bound to data.
        /// </summary>
        private void EndInitialization()
        {
            this.VstoSmartTags.EndInit();
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        /// <summary>
        /// Initializes the controls that were created at design-time.
        /// </summary>
        private void InitializeControls()
        {
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
            this.VstoSmartTags = Globals.Factory.CreateSmartTagCollection(null, null, "VstoSmartTags", "VstoSmartTags", this);
        }

        /// <summary>
        /// Initializes the components contained in the command-bar collection.
        /// </summary>
        private void InitializeComponents()
        {
        }

        /// <summary>
        /// Returns true if cached data needs to be refreshed for the specified member.
        /// </summary>
        /// <param name="MemberName"></param>
        /// <returns></returns>
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }

        /// <summary>
        /// Releases resources before the Add-in is shut down.
        /// </summary>
        protected override void OnShutdown()
        {
            ((System.IDisposable)(this.VstoSmartTags)).Dispose();
            ((System.IDisposable)(this.CustomTaskPanes)).Dispose();
            base.OnShutdown();
        }

        #endregion
    }
}
