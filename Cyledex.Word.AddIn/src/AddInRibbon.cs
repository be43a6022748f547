/*
 * Implements Word's ribbon extensibility callbacks for the add-in. GetCustomUI gives Word an
 * embedded ribbon XML chosen by Word version, and AddInRibbon_Load keeps the IRibbonUI. The get*
 * callbacks then work out each control's label, image, enabled, visible and pressed state from the
 * current AddInDocument, the product id and the license. Clicks arrive through
 * OnToggleButtonAction and OnButtonAction, which dispatch on control.Id to private handlers that
 * change the document, its task panes or its Word view. When a handler refuses or cancels a
 * change, it calls RefreshUI so Word queries the callbacks again and the controls return to the
 * document's real state.
 */
namespace Cyledex.Word.AddIn
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;

    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Word;

    using Cyledex.Word.AddIn.Model;
    using Cyledex.Word.AddIn.Model.Data;
    using Cyledex.Documents;
    using Cyledex.Documents.ObjectModel;
    using Cyledex.Word.AddIn.ProductModel;
    using WinForms = System.Windows.Forms;

    /// <summary>
    /// Encapsulates actions that may be performed in the Cyledex add-in's Ribbon UI.
    /// </summary>
    [ComVisible(true)]
    public partial class AddInRibbon : IRibbonExtensibility
    {
        #region Control Ids

        /// <summary>
        /// Ids of the ribbon controls. A callback only recognises a control when its id in the
        /// ribbon XML equals one of these strings, because every callback switches on
        /// IRibbonControl.Id. An id that matches nothing falls to that callback's default branch:
        /// false for enabled and visible, null for labels and images, an empty string for
        /// descriptions, and an exception for the action and pressed callbacks.
        /// </summary>
        private const string CTRL_tab_Cyledex = "tab_Cyledex";
        private const string CTRL_tb_IsTemplate = "tb_IsTemplate";
        private const string CTRL_tb_IsCyledexAxTemplate = "tb_IsCyledexAxTemplate";
        private const string CTRL_cmd_LoadDataSourcePackage = "cmd_LoadDataSourcePackage";
        private const string CTRL_grp_View = "grp_View";
        private const string CTRL_tb_StructureVisible = "tb_StructureVisible";
        private const string CTRL_tb_DataSourcesVisible = "tb_DataSourcesVisible";
        private const string CTRL_tb_QuickBuilderVisible = "tb_QuickBuilderVisible";
        private const string CTRL_tb_LivePreviewVisible = "tb_LivePreviewVisible";
        private const string CTRL_tb_AreElementTagsShown = "tb_AreElementTagsShown";
        private const string CTRL_tb_IsInDesignMode = "tb_IsInDesignMode";
        private const string CTRL_tb_ParagraphMarks = "tb_ParagraphMarks";
        private const string CTRL_tb_ViewGridlines = "tb_ViewGridlines";
        private const string CTRL_tb_EndUserMode = "tb_EndUserMode";
        private const string CTRL_spl_Preview = "spl_Preview";
        private const string CTRL_cmd_Preview = "cmd_Preview";
        private const string CTRL_cmd_PreviewWord = "cmd_PreviewWord";
        private const string CTRL_cmd_PreviewPdf = "cmd_PreviewPdf";
        private const string CTRL_cmd_PreviewXps = "cmd_PreviewXps";
        private const string CTRL_grp_TaggingElements = "grp_TaggingElements";
        private const string CTRL_cmd_AddFieldElement = "cmd_AddFieldElement";
        private const string CTRL_cmd_AddListElement = "cmd_AddListElement";
        private const string CTRL_cmd_AddGroupElement = "cmd_AddGroupElement";
        private const string CTRL_cmd_AddSummaryFieldElement = "cmd_AddSummaryFieldElement";
        private const string CTRL_cmd_AddImageElement = "cmd_AddImageElement";
        private const string CTRL_cmd_AddIfElement = "cmd_AddIfElement";
        private const string CTRL_cmd_AddChartElement = "cmd_AddChartElement";
        private const string CTRL_cmd_AddHyperlinkElement = "cmd_AddHyperlinkElement";
        private const string CTRL_cmd_AddSubDocumentElement = "cmd_AddSubDocumentElement";
        private const string CTRL_cmd_AddBarcodeElement = "cmd_AddBarcodeElement";
        private const string CTRL_cmd_AddLabelElement = "cmd_AddLabelElement";
        private const string CTRL_cmd_AddVarElement = "cmd_AddVarElement";
        private const string CTRL_cmd_AddContextElement = "cmd_AddContextElement";
        private const string CTRL_cmd_ShowSettings = "cmd_ShowSettings";
        private const string CTRL_cmd_ShowHelp = "cmd_ShowHelp";
        private const string CTRL_cmd_ShowAboutForm = "cmd_ShowAboutForm";

        #endregion

        #region Ribbon

        /// <summary>
        /// Set once in AddInRibbon_Load and null before that, so RefreshUI does nothing until Word
        /// has loaded the ribbon.
        /// </summary>
        private IRibbonUI _ribbon;
        /// <summary>
        /// Tab label worked out once at load by GetCyledexTabLabel and returned by OnGetLabel for
        /// the tab id. Later refreshes reuse this cached value and do not compute it again.
        /// </summary>
        private string _cyledexTabName;

        /// <summary>
        /// Format of the last preview. It starts as SaveOptions.Pdf at load and is replaced by each
        /// preview click. It decides both the image on the main preview button and the format that
        /// button generates.
        /// </summary>
        private SaveOptions _currentSaveOptions;

        /// <summary>
        /// Pressed states that Word passes to OnToggleButtonAction. Each one is written there just
        /// before the matching tb_*_Click handler reads it, which is why those handlers take no
        /// parameters. OnGetPressed never reads these fields; it derives pressed state from the
        /// document, so a stale value here does not affect what the ribbon shows.
        /// </summary>
        private bool _tb_IsTemplate_IsChecked;
        private bool _tb_IsCyledexAxTemplate_IsChecked;
        private bool _tb_StructureVisible_IsChecked;
        private bool _tb_DataSourcesVisible_IsChecked;
        private bool _tb_QuickBuilderVisible_IsChecked;
        private bool _tb_LivePreviewVisible_IsChecked;
        private bool _tb_AreElementTagsShown_IsChecked;
        private bool _tb_IsInDesignMode_IsChecked;
        private bool _tb_ParagraphMarks_IsChecked;
        private bool _tb_ViewGridlines_IsChecked;
        private bool _tb_EndUserMode_IsChecked;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AddInRibbon()
        {
        }

        /// <summary>
        /// Product id behind the id-specific labels and visibility rules. It is the current add-in
        /// document's own ProductId when one is active, otherwise the installed product's id from
        /// ProductInfo.This. This lets the controls follow the product the document was made for
        /// rather than only the installed one.
        /// </summary>
        private ProductId CurrentProductId
        {
            get
            {
                if (Globals.ThisAddIn.CurrentAddInDocument != null)
                {
                    return Globals.ThisAddIn.CurrentAddInDocument.ProductId;
                }

                return ProductInfo.This.Id;
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Refreshes the ribbon UI.
        /// </summary>
        public void RefreshUI()
        {
            // Invalidate makes Word call the get* callbacks again for every control. This is how
            // labels, images, enabled, visible and pressed states catch up after a handler changes
            // the document.
            if (_ribbon != null)
            {
                _ribbon.Invalidate();
            }
        }

        /// <summary>
        /// Word calls this to get the ribbon XML; the ribbon id argument is not used.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            // Word versions above Version2007 get AddInRibbon.xml and anything else gets
            // AddInRibbon_2007.xml. If the chosen resource name is not embedded, GetResourceText
            // returns null and this method returns null.
            if (Globals.ThisAddIn.WordApplicationVersion > WordApplicationVersion.Version2007)
            {
                return GetResourceText("Cyledex.Word.AddIn.AddInRibbon.xml");
            }

            return GetResourceText("Cyledex.Word.AddIn.AddInRibbon_2007.xml");
        }
        
        private string GetCyledexTabLabel()
        {
            // The tab label starts from the installed product's short name, whatever the current
            // document's product id is.
            string displayName = ProductInfo.This.ShortName;
            // Application.Version is parsed with the invariant culture, so '.' is the decimal
            // separator whatever the user's locale. Its integer part must be exactly 15 to
            // upper-case the label. For example, "15.0" floors to 15 and gives an all-caps label,
            // while "16.0" floors to 16 and keeps the name unchanged. A version string that is not
            // a plain decimal throws FormatException, which reaches the onLoad catch.
            if (Math.Floor(decimal.Parse(Globals.ThisAddIn.Application.Version, System.Globalization.CultureInfo.InvariantCulture)) == 15)
            {
                displayName = displayName.ToUpper();
            }

            return displayName;
        }

        #endregion

        #region Ribbon Callbacks

        #region onLoad

        /// <summary>
        /// Ribbon UI onload event handler.
        /// </summary>
        /// <param name="ribbonUI"></param>
        public void AddInRibbon_Load(IRibbonUI ribbonUI)
        {
            // The onLoad callback sets up the state that the get* callbacks and RefreshUI read
            // later. Any failure is shown in full and rethrown to Word.
            try
            {
                // Keeping the IRibbonUI is what lets RefreshUI invalidate the ribbon later on.
                _ribbon = ribbonUI;

                // PDF is the preview format until the user picks one of the preview buttons.
                _currentSaveOptions = SaveOptions.Pdf;

                // Caching the label here means OnGetLabel does not parse the Word version on every
                // refresh.
                _cyledexTabName = GetCyledexTabLabel();
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region loadImage

        /// <summary>
        /// Loads an image to use in the UI.
        /// </summary>
        /// <param name="imageName">Name of the image (excluding path).</param>
        public System.Drawing.Image AddInRibbon_LoadImage_2007(string imageName)
        {
            try
            {
                // The image name is a file name under Resources/Images in the add-in assembly, for
                // example "DataSource_32.png". Load errors come back already wrapped with the
                // image name by GetBitmapFromImageName.
                return GetBitmapFromImageName(imageName);
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Loads an image to use in the UI.
        /// </summary>
        /// <param name="imageName">Name of the image (excluding path).</param>
        public stdole.IPictureDisp AddInRibbon_LoadImage(string imageName)
        {
            try
            {
                // Uses the same lookup as AddInRibbon_LoadImage_2007, but converts the result to
                // an OLE IPictureDisp through PictureConverter.
                return GetIPictureDispFromImageName(imageName);
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region getLabel

        /// <summary>
        /// Gets the Ribbon UI control's label.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public string OnGetLabel(IRibbonControl control)
        {
            try
            {
                AddInDocument doc = Globals.ThisAddIn.CurrentAddInDocument;

                // Only the tab and the data-sources toggle have dynamic labels. Every other id
                // returns null.
                switch (control.Id)
                {
                    case CTRL_tab_Cyledex:
                        return _cyledexTabName;

                    case CTRL_tb_DataSourcesVisible:
                        // The data-sources toggle reads "Data Source" in the singular for the one
                        // ProductId value listed and "Data Sources" for every other id, following
                        // CurrentProductId.
                        switch (CurrentProductId)
                        {
                            case ProductId.CyledexAx:
                                return "Data Source";
                            default:
                                return "Data Sources";
                        }
                }

                return null;
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region getImage

        /// <summary>
        /// Gets the Ribbon UI control's image.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public System.Drawing.Image OnGetImage_2007(IRibbonControl control)
        {
            try
            {
                AddInDocument doc = Globals.ThisAddIn.CurrentAddInDocument;

                // Only the data-sources toggle and the main preview button have dynamic images.
                // Other ids return null, and OnGetImage passes that null on without converting it.
                switch (control.Id)
                {
                    case CTRL_tb_DataSourcesVisible:
                        // The listed product id and the default branch share one case, so every
                        // product id gets the same DataSource_32.png.
                        switch (CurrentProductId)
                        {
                            case ProductId.CyledexAx:
                            default:
                                return GetBitmapFromImageName("DataSource_32.png");
                        }

                    case CTRL_cmd_Preview:
                        // The main preview button's icon follows the runtime type of
                        // _currentSaveOptions. After a Word preview it shows PreviewWord_32.png,
                        // and after an XPS preview it shows PreviewXps_32.png. The RefreshUI call
                        // at the end of cmd_Preview_Click is what makes Word ask for this image
                        // again.
                        if (_currentSaveOptions is WordSaveOptions)
                        {
                            return GetBitmapFromImageName("PreviewWord_32.png");
                        }

                        if (_currentSaveOptions is PdfSaveOptions)
                        {
                            return GetBitmapFromImageName("PreviewPdf_32.png");
                        }

                        if (_currentSaveOptions is XpsSaveOptions)
                        {
                            return GetBitmapFromImageName("PreviewXps_32.png");
                        }

                        // Reached only when _currentSaveOptions is none of the three tested types.
                        // The exception then goes through the catch below to Word.
                        throw new Exception("Invalid current preview format.");
                }

                return null;
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets the Ribbon UI control's image.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public stdole.IPictureDisp OnGetImage(IRibbonControl control)
        {
            try
            {
                // Reusing OnGetImage_2007 gives the Image callback and the IPictureDisp callback a
                // single mapping from control id to image. A null result means the control has no
                // dynamic image, so it is returned without conversion.
                System.Drawing.Image image = this.OnGetImage_2007(control);
                if (image == null)
                {
                    return null;
                }

                // PictureConverter turns the GDI+ image into the OLE picture type that this
                // callback returns.
                return PictureConverter.ImageToPictureDisp(image);
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }

        #endregion

        #region getEnabled

        /// <summary>
        /// Gets whether the Ribbon UI control is enabled.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public bool OnGetEnabled(IRibbonControl control)
        {
            try
            {
                AddInDocument doc = Globals.ThisAddIn.CurrentAddInDocument;

                // isTemplate is simply doc != null. Every control gated on it is disabled whenever
                // no add-in document is current.
                bool isTemplate = ( doc != null );

                switch (control.Id)
                {
                    // Both template toggles stay enabled with no add-in document, because pressing
                    // them is what turns the active document into one.
                    case CTRL_tb_IsTemplate:
                        return true;

                    case CTRL_tb_IsCyledexAxTemplate:
                        return true;

                    case CTRL_cmd_LoadDataSourcePackage:
                        return isTemplate;

                    case CTRL_tb_StructureVisible:
                        return isTemplate;

                    case CTRL_tb_DataSourcesVisible:
                        return isTemplate;

                    case CTRL_tb_QuickBuilderVisible:
                        return isTemplate;

                    case CTRL_tb_LivePreviewVisible:
                        return isTemplate;

                    case CTRL_tb_AreElementTagsShown:
                        return isTemplate;

                    case CTRL_tb_IsInDesignMode:
                        return isTemplate;

                    case CTRL_tb_ParagraphMarks:
                        return isTemplate;

                    case CTRL_tb_ViewGridlines:
                        return isTemplate;

                    case CTRL_tb_EndUserMode:
                        return isTemplate;

                    case CTRL_spl_Preview:
                        // Preview is enabled only for a current document whose data sources are
                        // all DataKind.Xml. All returns true for an empty collection, so a
                        // template with no data sources still enables the preview split button.
                        // The && evaluates isTemplate first, so doc is never dereferenced when it
                        // is null.
                        return isTemplate && doc.DataSources.All(ds => ds.DataKind == DataKind.Xml);

                    case CTRL_cmd_Preview:
                        // The main and per-format preview buttons are enabled here without
                        // conditions. Only spl_Preview checks the document and its data sources.
                        return true;

                    case CTRL_cmd_PreviewWord:
                        return true;

                    case CTRL_cmd_PreviewPdf:
                        return true;

                    case CTRL_cmd_PreviewXps:
                        return true;

                    case CTRL_cmd_AddFieldElement:
                        // Each add-element button also asks the document whether that ElementType
                        // may go into the current range. Because isTemplate is tested first,
                        // CanAddElementToCurrentRange is only called on a non-null document.
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Field);

                    case CTRL_cmd_AddListElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.List);

                    case CTRL_cmd_AddGroupElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Group);

                    case CTRL_cmd_AddSummaryFieldElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.SummaryField);

                    case CTRL_cmd_AddImageElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Image);

                    case CTRL_cmd_AddIfElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.If);

                    case CTRL_cmd_AddChartElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Chart);

                    case CTRL_cmd_AddHyperlinkElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Hyperlink);

                    case CTRL_cmd_AddSubDocumentElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.SubDocument);

                    case CTRL_cmd_AddBarcodeElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Barcode);

                    case CTRL_cmd_AddLabelElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Label);

                    case CTRL_cmd_AddVarElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Var);

                    case CTRL_cmd_AddContextElement:
                        return isTemplate && doc.CanAddElementToCurrentRange(ElementType.Context);

                    case CTRL_cmd_ShowSettings:
                        return true;

                    case CTRL_cmd_ShowHelp:
                        return true;

                    case CTRL_cmd_ShowAboutForm:
                        return true;


                    default:
                        // Unknown ids are disabled here rather than raising an error, unlike the
                        // action and pressed callbacks.
                        return false;
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region getVisible

        /// <summary>
        /// Gets whether the Ribbon UI control is visible.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public bool OnGetVisible(IRibbonControl control)
        {
            try
            {
                AddInDocument doc = Globals.ThisAddIn.CurrentAddInDocument;

                switch (control.Id)
                {
                    // Both the View group and the tagging-elements group need an existing license.
                    // When a document is current it must also allow template editing; with no
                    // document the groups show as long as the license exists.
                    case CTRL_grp_View:
                    case CTRL_grp_TaggingElements:
                        return ProductInfo.This.LicenseRightsManager.LicenseExists && (doc == null || doc.IsTemplateEditingAllowed);

                    case CTRL_tb_IsTemplate:
                        // tb_IsTemplate shows only for ProductId.Toolkit, and
                        // tb_IsCyledexAxTemplate only for the id tested in the next case. For any
                        // other product id neither template toggle is shown.
                        switch (CurrentProductId)
                        {
                            case ProductId.Toolkit:
                                return true;
                            default:
                                return false;
                        }

                    case CTRL_tb_IsCyledexAxTemplate:
                        switch (CurrentProductId)
                        {
                            case ProductId.CyledexAx:
                                return true;
                            default:
                                return false;
                        }

                    case CTRL_cmd_LoadDataSourcePackage:
                        // The package loader shows under the same product id as
                        // tb_IsCyledexAxTemplate, the toggle whose handler also loads a package.
                        switch (CurrentProductId)
                        {
                            case ProductId.CyledexAx:
                                return true;
                            default:
                                return false;
                        }

                    case CTRL_tb_StructureVisible:
                        return true;

                    case CTRL_tb_DataSourcesVisible:
                        return true;

                    case CTRL_tb_QuickBuilderVisible:
                        return true;

                    case CTRL_tb_LivePreviewVisible:
                        return true;

                    case CTRL_tb_AreElementTagsShown:
                        // The element-tags toggle and the design-mode toggle exclude each other.
                        // When IsWordVersionAtLeast15 is true only the tags toggle shows, and
                        // otherwise only the design-mode toggle shows.
                        return Globals.ThisAddIn.IsWordVersionAtLeast15;

                    case CTRL_tb_IsInDesignMode:
                        return !Globals.ThisAddIn.IsWordVersionAtLeast15;

                    case CTRL_tb_ParagraphMarks:
                        return true;

                    case CTRL_tb_ViewGridlines:
                        return true;

                    case CTRL_tb_EndUserMode:
                        return true;

                    case CTRL_spl_Preview:
                        return true;

                    case CTRL_cmd_Preview:
                        return true;

                    case CTRL_cmd_PreviewWord:
                        return true;

                    case CTRL_cmd_PreviewPdf:
                        return true;

                    case CTRL_cmd_PreviewXps:
                        return true;

                    case CTRL_cmd_AddFieldElement:
                        return true;

                    case CTRL_cmd_AddListElement:
                        return true;

                    case CTRL_cmd_AddGroupElement:
                        return true;

                    case CTRL_cmd_AddSummaryFieldElement:
                        return true;

                    case CTRL_cmd_AddImageElement:
                        return true;

                    case CTRL_cmd_AddIfElement:
                        return true;

                    case CTRL_cmd_AddChartElement:
                        return true;

                    case CTRL_cmd_AddHyperlinkElement:
                        return true;

                    case CTRL_cmd_AddSubDocumentElement:
                        return true;

                    case CTRL_cmd_AddBarcodeElement:
                        return true;

                    case CTRL_cmd_AddLabelElement:
                        // The label-element button is the only add-element button hidden by
                        // product id. The others are visible for every id, and their enabled state
                        // still depends on the document and the current range.
                        switch (CurrentProductId)
                        {
                            case ProductId.CyledexAx:
                                return true;
                            default:
                                return false;
                        }

                    case CTRL_cmd_AddVarElement:
                        return true;

                    case CTRL_cmd_AddContextElement:
                        return true;

                    case CTRL_cmd_ShowSettings:
                        return true;

                    case CTRL_cmd_ShowHelp:
                        // Help is visible only for ProductId.Toolkit. Settings and About show for
                        // every product id.
                        switch (CurrentProductId)
                        {
                            case ProductId.Toolkit:
                                return true;
                            default:
                                return false;
                        }

                    case CTRL_cmd_ShowAboutForm:
                        return true;

                    default:
                        // Ids not listed are hidden.
                        return false;
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }

        #endregion

        #region onToggleButtonAction

        /// <summary>
        /// OnAction event handler for all 'ToggleButton' controls.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        /// <param name="isPressed">Whether the control is pressed.</param>
        public void OnToggleButtonAction(IRibbonControl control, bool isPressed)
        {
            try
            {
                // Each case stores isPressed in the control's field before calling its handler,
                // because the handler reads that field. Calling the handler first would make it
                // act on the previous click's state.
                switch (control.Id)
                {
                    case CTRL_tb_IsTemplate:
                        _tb_IsTemplate_IsChecked = isPressed;
                        tb_IsTemplate_Click();
                        break;

                    case CTRL_tb_IsCyledexAxTemplate:
                        _tb_IsCyledexAxTemplate_IsChecked = isPressed;
                        tb_IsCyledexAxTemplate_Click();
                        break;

                    case CTRL_tb_StructureVisible:
                        _tb_StructureVisible_IsChecked = isPressed;
                        tb_StructureVisible_Click();
                        break;

                    case CTRL_tb_DataSourcesVisible:
                        _tb_DataSourcesVisible_IsChecked = isPressed;
                        tb_DataSourcesVisible_Click();
                        break;

                    case CTRL_tb_QuickBuilderVisible:
                        _tb_QuickBuilderVisible_IsChecked = isPressed;
                        tb_QuickBuilderVisible_Click();
                        break;

                    case CTRL_tb_LivePreviewVisible:
                        _tb_LivePreviewVisible_IsChecked = isPressed;
                        tb_LivePreviewVisible_Click();
                        break;

                    case CTRL_tb_AreElementTagsShown:
                        _tb_AreElementTagsShown_IsChecked = isPressed;
                        tb_AreElementTagsShown_Click();
                        break;

                    case CTRL_tb_IsInDesignMode:
                        _tb_IsInDesignMode_IsChecked = isPressed;
                        tb_IsInDesignMode_Click();
                        break;

                    case CTRL_tb_ParagraphMarks:
                        _tb_ParagraphMarks_IsChecked = isPressed;
                        tb_ParagraphMarks_Click();
                        break;

                    case CTRL_tb_ViewGridlines:
                        _tb_ViewGridlines_IsChecked = isPressed;
                        tb_ViewGridlines_Click();
                        break;

                    case CTRL_tb_EndUserMode:
                        _tb_EndUserMode_IsChecked = isPressed;
                        tb_EndUserMode_Click();
                        break;

                    default:
                        // A toggle id that reaches this default is not handled by this class. The
                        // exception is shown and rethrown through the catch below.
                        throw new Exception(string.Format("Control '{0}' does not handle the onAction event", control.Id));
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region onButtonAction

        /// <summary>
        /// OnAction event handler for all 'Button' controls.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public void OnButtonAction(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case CTRL_cmd_LoadDataSourcePackage:
                        cmd_LoadDataSourcePackage_Click();
                        break;

                    // The main preview button repeats the last chosen format. The three format
                    // buttons force their own format, and through cmd_Preview_Click that format
                    // also becomes the new one for the main button.
                    case CTRL_cmd_Preview:
                        cmd_Preview_Click(_currentSaveOptions);
                        break;

                    case CTRL_cmd_PreviewWord:
                        cmd_Preview_Click(SaveOptions.Word);
                        break;

                    case CTRL_cmd_PreviewPdf:
                        cmd_Preview_Click(SaveOptions.Pdf);
                        break;

                    case CTRL_cmd_PreviewXps:
                        cmd_Preview_Click(SaveOptions.Xps);
                        break;

                    case CTRL_cmd_AddFieldElement:
                        // Every add-element button goes to its own handler, and each handler
                        // inserts an element of one ElementType at the current range.
                        cmd_AddFieldElement_Click();
                        break;

                    case CTRL_cmd_AddListElement:
                        cmd_AddListElement_Click();
                        break;

                    case CTRL_cmd_AddGroupElement:
                        cmd_AddGroupElement_Click();
                        break;

                    case CTRL_cmd_AddSummaryFieldElement:
                        cmd_AddSummaryFieldElement_Click();
                        break;

                    case CTRL_cmd_AddImageElement:
                        cmd_AddImageElement_Click();
                        break;

                    case CTRL_cmd_AddIfElement:
                        cmd_AddIfElement_Click();
                        break;

                    case CTRL_cmd_AddChartElement:
                        cmd_AddChartElement_Click();
                        break;

                    case CTRL_cmd_AddHyperlinkElement:
                        cmd_AddHyperlinkElement_Click();
                        break;

                    case CTRL_cmd_AddSubDocumentElement:
                        cmd_AddSubDocumentElement_Click();
                        break;

                    case CTRL_cmd_AddBarcodeElement:
                        cmd_AddBarcodeElement_Click();
                        break;

                    case CTRL_cmd_AddLabelElement:
                        cmd_AddLabelElement_Click();
                        break;

                    case CTRL_cmd_AddVarElement:
                        cmd_AddVarElement_Click();
                        break;

                    case CTRL_cmd_AddContextElement:
                        cmd_AddContextElement_Click();
                        break;

                    case CTRL_cmd_ShowSettings:
                        cmd_ShowSettings_Click();
                        break;

                    case CTRL_cmd_ShowHelp:
                        cmd_ShowHelp_Click();
                        break;

                    case CTRL_cmd_ShowAboutForm:
                        cmd_ShowAboutForm_Click();
                        break;

                    default:
                        throw new Exception(string.Format("Control '{0}' does not handle the onAction event", control.Id));
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region getPressed

        /// <summary>
        /// Get pressed event handler for all 'toggleButton' controls.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public bool OnGetPressed(IRibbonControl control)
        {
            try
            {
                AddInDocument doc = Globals.ThisAddIn.CurrentAddInDocument;

                // As in OnGetEnabled, a document counts as a template exactly when an add-in
                // document is current.
                bool isTemplate = ( doc != null );

                switch (control.Id)
                {
                    // Both template toggles appear pressed exactly when an add-in document is
                    // current, ignoring the field written in OnToggleButtonAction. This is what
                    // lets a declined or failed toggle spring back after RefreshUI.
                    case CTRL_tb_IsTemplate:
                        return isTemplate;

                    case CTRL_tb_IsCyledexAxTemplate:
                        return isTemplate;

                    case CTRL_tb_StructureVisible:
                        // Pane toggles mirror the document's pane visibility properties, so the
                        // ribbon shows the document's value rather than the last click. The extra
                        // && isTemplate adds nothing once doc != null has been checked.
                        return ((doc != null && doc.IsCustomTaskPaneVisible) && isTemplate);

                    case CTRL_tb_DataSourcesVisible:
                        return ((doc != null && doc.IsDataSourcesTaskPaneVisible) && isTemplate);

                    case CTRL_tb_QuickBuilderVisible:
                        return ((doc != null && doc.IsElementBuilderTaskPaneVisible) && isTemplate);

                    case CTRL_tb_LivePreviewVisible:
                        return ((doc != null && doc.IsLivePreviewTaskPaneVisible) && isTemplate);

                    case CTRL_tb_AreElementTagsShown:
                        // Element tags and design mode read the document's own flags, and are
                        // unpressed when there is no document.
                        return (doc != null && doc.AreElementContentControlTagsShown);

                    case CTRL_tb_IsInDesignMode:
                        return (doc != null && doc.IsInDesignMode);

                    case CTRL_tb_ParagraphMarks:
                        // Paragraph marks and gridlines read View.ShowAll and View.TableGridlines
                        // of the Word window that belongs to the document.
                        return (doc != null && doc.WordDocument.ActiveWindow.View.ShowAll);

                    case CTRL_tb_ViewGridlines:
                        return (doc != null && doc.WordDocument.ActiveWindow.View.TableGridlines);

                    case CTRL_tb_EndUserMode:
                        // Pressed means the document is in EndUser mode. Developer mode, and any
                        // other mode, reads as not pressed.
                        return (doc != null && doc.UserExperienceMode == UserExperienceMode.EndUser);

                    default:
                        // Every toggle id must be handled here, because a pressed query for any
                        // other id throws.
                        throw new Exception(string.Format("Control '{0}' does not handle the onAction event", control.Id));
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #region onGetDescription

        /// <summary>
        /// Gets the Ribbon UI control's description.
        /// </summary>
        /// <param name="control">The Ribbon UI control.</param>
        public string OnGetDescription(IRibbonControl control)
        {
            try
            {
                // Only the variable and context buttons have descriptions. All other ids get an
                // empty string.
                switch (control.Id)
                {
                    case CTRL_cmd_AddVarElement:
                        return "Acts as a variable with a set value. A Variable tagging element value can be used in expressions in other tagging elements.";

                    case CTRL_cmd_AddContextElement:
                        return "Acts as a data context for its nested tagging elements.";

                    default:
                        return string.Empty;
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
                throw;
            }
        }
        #endregion

        #endregion

        #region Control functions

        private void tb_IsTemplate_Click()
        {
            // Without a license the toggle only runs license validation, and then RefreshUI resets
            // it. Its pressed state still depends only on whether a document is current.
            if (!ProductInfo.This.LicenseRightsManager.LicenseExists)
            {
                Globals.ThisAddIn.ValidateLicense();
                this.RefreshUI();
                return;
            }

            // Checking converts the active document. The format check may first save a new .docx
            // or raise the compatibility mode, and if the user declines, the ribbon is refreshed
            // to undo the press.
            if (_tb_IsTemplate_IsChecked)
            {
                if (!this.EnsureActiveDocumentMinimumCompatibilityModeAndFileFormat())
                {
                    this.RefreshUI();
                    return;
                }

                // The installed product's id is passed, not CurrentProductId. The next lines then
                // use CurrentAddInDocument as the newly created template.
                Globals.ThisAddIn.TryMakeDocumentAsNewTemplateDocument(Globals.ThisAddIn.Application.ActiveDocument, ProductInfo.This.Id);

                // A new template opens with the data-sources pane and the structure pane visible.
                Globals.ThisAddIn.CurrentAddInDocument.IsDataSourcesTaskPaneVisible = true;
                Globals.ThisAddIn.CurrentAddInDocument.IsCustomTaskPaneVisible = true;
            }
            else
            {
                if (Globals.ThisAddIn.CurrentAddInDocument != null)
                {
                    // Unchecking a document that still has elements asks for confirmation, because
                    // the conversion deletes them. For example, two regions holding 3 and 2
                    // elements report 5. With zero elements, or with no current add-in document,
                    // the document is converted straight away. Any answer other than Yes refreshes
                    // the ribbon so the toggle shows pressed again.
                    int elementsCount = Globals.ThisAddIn.CurrentAddInDocument.Regions.SelectMany(r => r.Elements).Count();
                    if (elementsCount > 0)
                    {
                        if (MessageBox.Show("You are about to change the template document into the ordinary document. There are still " + Globals.ThisAddIn.CurrentAddInDocument.Regions.SelectMany(r => r.Elements).Count().ToString() + " elements included in the document which will all be deleted. Do you want to proceed?", "Templating",
                            MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            this.RefreshUI();
                            return;
                        }
                    }
                }

                // Reached after confirmation, when there are no elements, or when no add-in
                // document is current.
                Globals.ThisAddIn.MakeDocumentAsOrdinaryDocument(Globals.ThisAddIn.Application.ActiveDocument);
            }
        }

        private void tb_IsCyledexAxTemplate_Click()
        {
            // Uses the same license gate as tb_IsTemplate_Click.
            if (!ProductInfo.This.LicenseRightsManager.LicenseExists)
            {
                Globals.ThisAddIn.ValidateLicense();
                this.RefreshUI();
                return;
            }

            if (_tb_IsCyledexAxTemplate_IsChecked)
            {
                if (!this.EnsureActiveDocumentMinimumCompatibilityModeAndFileFormat())
                {
                    this.RefreshUI();
                    return;
                }

                // Unlike the plain template toggle, this one needs a data source package. The
                // document becomes a template first, and then LoadDataSourcePackage must return
                // true.
                Globals.ThisAddIn.TryMakeDocumentAsNewTemplateDocument(Globals.ThisAddIn.Application.ActiveDocument, ProductInfo.This.Id);

                bool isDataSourcePackageLoaded = false;
                try
                {
                    // An exception from loading is reported with its message only, and is then
                    // treated the same as a false result.
                    isDataSourcePackageLoaded = Globals.ThisAddIn.CurrentAddInDocument.LoadDataSourcePackage();
                }
                catch (Exception ex)
                {
                    NotificationBox.ShowError("Error occurred while loading the selected data source package file. Details: " + ex.Message);
                }

                // If no package was loaded, the new template is turned back into an ordinary
                // document. The refresh then shows the toggle unpressed again.
                if (!isDataSourcePackageLoaded)
                {
                    Globals.ThisAddIn.MakeDocumentAsOrdinaryDocument(Globals.ThisAddIn.Application.ActiveDocument);
                    this.RefreshUI();
                    return;
                }

                // As in tb_IsTemplate_Click, a new template opens with the data-sources pane and
                // the structure pane visible.
                Globals.ThisAddIn.CurrentAddInDocument.IsDataSourcesTaskPaneVisible = true;
                Globals.ThisAddIn.CurrentAddInDocument.IsCustomTaskPaneVisible = true;
            }
            else
            {
                if (Globals.ThisAddIn.CurrentAddInDocument != null)
                {
                    // Uses the same element-count confirmation as the plain template toggle.
                    int elementsCount = Globals.ThisAddIn.CurrentAddInDocument.Regions.SelectMany(r => r.Elements).Count();
                    if (elementsCount > 0)
                    {
                        if (MessageBox.Show("You are about to change the template document into the ordinary document. There are still " + Globals.ThisAddIn.CurrentAddInDocument.Regions.SelectMany(r => r.Elements).Count().ToString() + " elements included in the document which will all be deleted. Do you want to proceed?", "Templating",
                            MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            this.RefreshUI();
                            return;
                        }
                    }
                }

                Globals.ThisAddIn.MakeDocumentAsOrdinaryDocument(Globals.ThisAddIn.Application.ActiveDocument);
            }
        }

        private bool EnsureActiveDocumentMinimumCompatibilityModeAndFileFormat()
        {
            // Returns true when the active document may become a template, converting it first
            // when needed, and false when the user declines a conversion. A save format other than
            // wdFormatXMLDocument leads to a new .docx save. An XML-format document whose
            // compatibility mode is below Version2013 is upgraded in place.
            if (Globals.ThisAddIn.Application.ActiveDocument.SaveFormat != (int)WdSaveFormat.wdFormatXMLDocument)
            {
                // saved not in OOXML format

                if (string.IsNullOrEmpty(Globals.ThisAddIn.Application.ActiveDocument.Path))
                {
                    // A document with an empty Path throws here instead of being converted. This
                    // method does not catch the exception, so it reaches the toggle callback's
                    // catch, which shows it and rethrows.
                    throw new Exception("File name is not set.");
                }

                if (NotificationBox.ShowQuestion("This document is saved in an unsupported file format. In order to use it as a Cyledex template, you first need to save it as a '.docx' file. Would you like to save the document to the newest file format? If you proceed, a new file will be created.")
                    == NotificationResult.No)
                {
                    return false;
                }

                // The new name keeps the stem of the current name and swaps the extension, so
                // "Report.doc" becomes "Report.docx". Only the name is passed to SaveAs2, with no
                // folder.
                string fileName = Path.GetFileNameWithoutExtension(Globals.ThisAddIn.Application.ActiveDocument.Name) + ".docx"; //lowercase extension is important
                // SaveAs2 saves in Word's default format with the current compatibility mode. The
                // method then returns true without the compatibility check below.
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(fileName, ((object)(Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocumentDefault)), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, (int)WdCompatibilityMode.wdCurrent);

                return true;
            }
            else if (Globals.ThisAddIn.Application.ActiveDocument.CompatibilityMode < (int)(WordApplicationVersion.Version2013))
            {
                // compatibility mode less than Word 2013 (Word 15). Expect saved in OOXML format.

                if (NotificationBox.ShowQuestion("This document cannot be used as a Cyledex template because it was created with an older version"
                    + string.Format(" ({0}) of Microsoft Word.", Globals.ThisAddIn.Application.ActiveDocument.CompatibilityMode)
                    + " Would you like to upgrade the document to the newest file format? If you proceed, a new file will be created."
                    ) == NotificationResult.No)
                {
                    return false;
                }

                // SetCompatibilityMode upgrades the open document in place; nothing is saved here.
                Globals.ThisAddIn.Application.ActiveDocument.SetCompatibilityMode((int)WdCompatibilityMode.wdCurrent);
                return true;
            }
            else
            {
                // everything OK
                return true;
            }
        }

        private void cmd_LoadDataSourcePackage_Click()
        {
            try
            {
                // Loads a package into the current template. The Boolean result is ignored, and
                // errors show only the exception message.
                Globals.ThisAddIn.CurrentAddInDocument.LoadDataSourcePackage();
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError("Error occured while loading the selected data source package file. Details: " + ex.Message);
                return;
            }
        }

        private void tb_StructureVisible_Click()
        {
            // Requires a current add-in document. OnGetEnabled disables this toggle and the other
            // document toggles when there is none, so they cannot be clicked without one.
            Globals.ThisAddIn.CurrentAddInDocument.IsCustomTaskPaneVisible = _tb_StructureVisible_IsChecked;
        }

        private void tb_DataSourcesVisible_Click()
        {
            // Like the structure pane, the other pane toggles copy their stored pressed state
            // straight into the document's pane visibility property.
            Globals.ThisAddIn.CurrentAddInDocument.IsDataSourcesTaskPaneVisible = _tb_DataSourcesVisible_IsChecked;
        }

        private void tb_QuickBuilderVisible_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.IsElementBuilderTaskPaneVisible = _tb_QuickBuilderVisible_IsChecked;
        }

        private void tb_LivePreviewVisible_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.IsLivePreviewTaskPaneVisible = _tb_LivePreviewVisible_IsChecked;
        }

        private void tb_AreElementTagsShown_Click()
        {
            // Element-tag display and design mode are flags on the document itself and are not
            // saved to user settings.
            Globals.ThisAddIn.CurrentAddInDocument.AreElementContentControlTagsShown = _tb_AreElementTagsShown_IsChecked;
        }

        private void tb_IsInDesignMode_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.IsInDesignMode = _tb_IsInDesignMode_IsChecked;
        }

        private void tb_ParagraphMarks_Click()
        {
            // Sets Word's show-all view for the document's active window, which also covers other
            // formatting marks besides paragraph marks.
            Globals.ThisAddIn.CurrentAddInDocument.WordDocument.ActiveWindow.View.ShowAll = _tb_ParagraphMarks_IsChecked;
        }

        private void tb_ViewGridlines_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.WordDocument.ActiveWindow.View.TableGridlines = _tb_ViewGridlines_IsChecked;
        }

        private void tb_EndUserMode_Click()
        {
            // Pressed maps to EndUser and unpressed maps to Developer.
            if (_tb_EndUserMode_IsChecked)
            {
                Globals.ThisAddIn.CurrentAddInDocument.UserExperienceMode = UserExperienceMode.EndUser;
            }
            else
            {
                Globals.ThisAddIn.CurrentAddInDocument.UserExperienceMode = UserExperienceMode.Developer;
            }

            try
            {
                // The chosen mode is also saved as its enum name in the user settings. If that
                // save fails, a message is shown but the mode already set on the document stays.
                Properties.Settings.Default.UserExperienceMode = Globals.ThisAddIn.CurrentAddInDocument.UserExperienceMode.ToString();
                Properties.Settings.Default.Save();
            }
            catch
            {
                NotificationBox.ShowError("Unable to save user settings.");
            }
        }

        private void cmd_Preview_Click(SaveOptions saveOptions)
        {
            // The format is stored before generating, so even a failed generation changes the main
            // preview button's format and icon.
            _currentSaveOptions = saveOptions;

            try
            {
                // Generation errors are shown with their message only and are not rethrown to
                // Word.
                Globals.ThisAddIn.CurrentAddInDocument.GenerateDocument(_currentSaveOptions);
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError("An unspecified error has occured during document generation: " + ex.Message);
            }

            // The refresh runs whether or not generation succeeded, so the main preview image
            // always follows _currentSaveOptions.
            this.RefreshUI();
        }

        private void cmd_AddFieldElement_Click()
        {
            // Inserts the element at the current range. The ribbon enables this button only when
            // CanAddElementToCurrentRange allowed this ElementType at the last refresh.
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Field);
        }

        private void cmd_AddListElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.List);
        }

        private void cmd_AddGroupElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Group);
        }

        private void cmd_AddImageElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Image);
        }

        private void cmd_AddIfElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.If);
        }

        private void cmd_AddChartElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Chart);
        }

        private void cmd_AddHyperlinkElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Hyperlink);
        }

        private void cmd_AddSummaryFieldElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.SummaryField);
        }

        private void cmd_AddSubDocumentElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.SubDocument);
        }

        private void cmd_AddBarcodeElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Barcode);
        }

        private void cmd_AddLabelElement_Click()
        {
            // OnGetVisible shows this button only for one product id, but the handler itself does
            // not check it.
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Label);
        }

        private void cmd_AddVarElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Var);
        }

        private void cmd_AddContextElement_Click()
        {
            Globals.ThisAddIn.CurrentAddInDocument.AddElementToCurrentRange(ElementType.Context);
        }

        private void cmd_ShowSettings_Click()
        {
            try
            {
                // Settings opens in a fixed-size single-border window. Errors are shown in full
                // and, unlike in the callbacks, are not rethrown.
                UtilityMethods.ShowForm(new SettingsForm(), "Settings", 420.0, 270.0, false, WindowStyle.SingleBorderWindow);
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
            }
        }

        private void cmd_ShowHelp_Click()
        {
            try
            {
                // OnGetVisible shows this button only for ProductId.Toolkit.
                UtilityMethods.ShowHelp(null);
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
            }
        }

        private void cmd_ShowAboutForm_Click()
        {
            try
            {
                // The About form is chosen from the installed product id, not CurrentProductId, so
                // it does not change with the active document. The two forms are shown at
                // different heights.
                if (ProductInfo.This.Id == ProductId.CyledexAx)
                {
                    UtilityMethods.ShowForm(new AxAboutForm(), "About " + ProductInfo.This.Name, 420.0, 270.0, false, WindowStyle.SingleBorderWindow);
                }
                else
                {
                    UtilityMethods.ShowForm(new AboutForm(), "About " + ProductInfo.This.Name, 420.0, 350.0, false, WindowStyle.SingleBorderWindow);
                }
            }
            catch (Exception ex)
            {
                NotificationBox.ShowError(ex.ToString());
            }
        }

        #endregion

        #region Helpers
        private System.Drawing.Image GetBitmapFromImageName(string imageName)
        {
            System.Windows.Application wpfApplication = System.Windows.Application.Current;

            // Builds a WPF pack URI to an item under Resources/Images in the add-in assembly. The
            // image name is appended unchanged, so it must include its extension, as in
            // "PreviewPdf_32.png".
            Uri uri = new Uri("pack://application:,,,/Cyledex.Word.AddIn;component/Resources/Images/" + imageName);

            System.Windows.Resources.StreamResourceInfo streamResourceInfo;
            try
            {
                // Lookup errors are rethrown with the image name added to the message and the
                // original exception kept as the inner exception.
                streamResourceInfo = System.Windows.Application.GetResourceStream(uri);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("A Ribbon UI Control image '{0}' cannot be loaded. {1}", imageName, ex.Message), ex);
            }

            // The stream is left open on purpose: GDI+ needs an image's source stream to stay open
            // for as long as the image is used.
            return System.Drawing.Image.FromStream(streamResourceInfo.Stream);
        }

        private stdole.IPictureDisp GetIPictureDispFromImageName(string imageName)
        {
            // Shares the bitmap lookup with GetBitmapFromImageName, and only converts the result
            // to an OLE picture.
            return PictureConverter.ImageToPictureDisp(GetBitmapFromImageName(imageName));
        }

        private static string GetResourceText(string resourceName)
        {
            // Finds an embedded manifest resource by full name and returns all of its text, or
            // null when no name matches. Names are compared ordinally ignoring case, so
            // "cyledex.word.addin.addinribbon.xml" matches the mixed-case manifest name, and the
            // first match wins.
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Subclasses WinForms.AxHost only to reach its protected static converters
        /// GetIPictureDispFromPicture and GetPictureFromIPicture. The constructor is private and
        /// nothing in this class calls it, so no instance is created.
        /// </summary>
        private class PictureConverter : WinForms.AxHost
        {
            private PictureConverter()
                : base(string.Empty)
            {
            }

            /// <summary>Converts an Image to an IPictureDisp.</summary>
            /// <param name="image">The Image to convert</param>
            public static stdole.IPictureDisp ImageToPictureDisp(System.Drawing.Image image)
            {
                // Casts to stdole.IPictureDisp, the picture type that the IPictureDisp ribbon
                // image callbacks return.
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }

            /// <summary>Converts an Icon to an IPictureDisp.</summary>
            /// <param name="icon">The Icon to convert</param>
            public static stdole.IPictureDisp IconToPictureDisp(System.Drawing.Icon icon)
            {
                // An icon is first copied to a bitmap and then goes through the image conversion.
                return ImageToPictureDisp(icon.ToBitmap());
            }

            /// <summary>Converts an IPictureDisp to an Image.</summary>
            /// <param name="picture">The IPictureDisp to convert</param>
            public static System.Drawing.Image PictureDispToImage(stdole.IPictureDisp picture)
            {
                // Converts in the other direction, from an OLE picture back to a
                // System.Drawing.Image.
                return GetPictureFromIPicture(picture);
            }
        }
        #endregion
    }
}
