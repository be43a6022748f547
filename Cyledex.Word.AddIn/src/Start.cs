using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Cyledex.Documents.ObjectModel;
using Cyledex.Licensing;
using Cyledex.Word.AddIn.ProductModel;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Cyledex.Word.AddIn
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>Word versions by their major version number (also Word's compatibility modes).</summary>
    internal enum WordApplicationVersion
    {
        Version2007 = 12,
        Version2010 = 14,
        Version2013 = 15,
        Version2016 = 16
    }

    /// <summary>The other half of the start: the Word events the add-in follows and the template documents it keeps.</summary>
    public sealed partial class ThisAddIn
    {
        internal static ThisAddIn Instance => Globals.ThisAddIn;

        internal WordApplicationVersion WordApplicationVersion => (WordApplicationVersion)(int)Math.Floor(decimal.Parse(Application.Version, System.Globalization.CultureInfo.InvariantCulture));

        internal bool IsWordVersionAtLeast15 => WordApplicationVersion >= WordApplicationVersion.Version2013;

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            Globals.Ribbons = new ThisRibbonCollection(Globals.Factory.GetRibbonFactory());
            return new AddInRibbon();
        }

        private void HookToEvents()
        {
            Application.DocumentOpen += Application_DocumentOpen;
            Application.DocumentChange += Application_DocumentChange;
            Application.DocumentBeforeClose += Application_DocumentBeforeClose;
            Application.DocumentBeforeSave += Application_DocumentBeforeSave;
            Application.WindowSelectionChange += Application_WindowSelectionChange;
            Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcher_UnhandledException;
        }

        /// <summary>A document that holds a template part opens as a template.</summary>
        private void Application_DocumentOpen(Word.Document doc)
        {
            if (AddInDocument.FindTemplatePart(doc) != null)
                TryMakeDocumentAsExistingTemplateDocument(doc);
        }

        private void CreateAddInDocument(Word.Document doc)
        {
            _wordToAddInDocumentMappings.Add(doc, new AddInDocument(doc));
        }

        private void CreateAddInDocument(Word.Document doc, ProductId templateProductId)
        {
            _wordToAddInDocumentMappings.Add(doc, new AddInDocument(doc, templateProductId));
        }

        /// <summary>The document stops being a template: its panes and its template part go.</summary>
        private void RemoveAddInDocument(Word.Document doc)
        {
            AddInDocument addInDocument;
            if (!_wordToAddInDocumentMappings.TryGetValue(doc, out addInDocument))
                return;
            addInDocument.Dispose();
            _wordToAddInDocumentMappings.Remove(doc);
            AddInDocument.RemoveTemplatePart(doc);
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Word.ApplicationFactory Factory { get; set; }

        internal static ThisRibbonCollection Ribbons { get; set; }
    }

    internal sealed partial class ThisRibbonCollection
    {
        internal ThisRibbonCollection(RibbonFactory factory) : base(factory)
        {
        }
    }

    /// <summary>What the start and the document changes ask of the XML ribbon.</summary>
    public partial class AddInRibbon
    {
        public void Initialize()
        {
            _currentSaveOptions = SaveOptions.Pdf;
            _cyledexTabName = GetCyledexTabLabel();
        }

        public void NotifyDocumentChanged() => RefreshUI();
    }
}

namespace Cyledex.Word.AddIn.ProductModel
{
    /// <summary>The product the running add-in is (the ProductId setting) and its licence.</summary>
    internal class ProductInfo
    {
        private static ProductInfo _this;

        private ProductInfo(ProductId id)
        {
            Id = id;
            LicenseRightsManager = new LicenseRightsManager();
        }

        public static ProductInfo This => _this ?? (_this = new ProductInfo((ProductId)Enum.Parse(typeof(ProductId), Properties.Settings.Default.ProductId)));

        public ProductId Id { get; private set; }

        public string Name => Id == ProductId.CyledexAx ? "Cyledex for Dynamics AX" : Id == ProductId.ReportBuilderForWord ? "Cyledex Report Builder for Word" : "Cyledex Toolkit for Word";

        public string ShortName => Id == ProductId.CyledexAx ? "Cyledex AX" : "Cyledex";

        public CyledexLicenseConsts.CyledexProducts CyledexProduct => CyledexLicenseConsts.CyledexProducts.CyledexToolkitWord;

        public LicenseRightsManager LicenseRightsManager { get; private set; }
    }

    /// <summary>The add-in's licence as the licence provider issues it; none when the provider refuses.</summary>
    internal class LicenseRightsManager
    {
        public CyledexLicense License => (CyledexLicense)new CyledexLicenseProvider().GetLicense(LicenseManager.CurrentContext, typeof(ThisAddIn), null, false);

        public bool LicenseExists => License != null;
    }
}

namespace Cyledex.Word.AddIn.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("Developer")]
        public string UserExperienceMode
        {
            get { return (string)this[nameof(UserExperienceMode)]; }
            set { this[nameof(UserExperienceMode)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public DateTime SubscriptionExpirationDate
        {
            get { return (DateTime)this[nameof(SubscriptionExpirationDate)]; }
            set { this[nameof(SubscriptionExpirationDate)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DontShowSubscriptionExpirationDateMessage
        {
            get { return (bool)this[nameof(DontShowSubscriptionExpirationDateMessage)]; }
            set { this[nameof(DontShowSubscriptionExpirationDateMessage)] = value; }
        }

        /// <summary>The Cloudox storage service (the replacement in stubs/CloudoxServer listens on loopback).</summary>
        [UserScopedSetting, DefaultSettingValue("http://localhost:8733/CloudoxService/")]
        public string CloudoxServiceUrl
        {
            get { return (string)this[nameof(CloudoxServiceUrl)]; }
            set { this[nameof(CloudoxServiceUrl)] = value; }
        }

        /// <summary>The product this build of the add-in is (a <see cref="ProductModel.ProductId"/> name).</summary>
        [ApplicationScopedSetting, DefaultSettingValue("Toolkit")]
        public string ProductId => (string)this[nameof(ProductId)];
    }
}
