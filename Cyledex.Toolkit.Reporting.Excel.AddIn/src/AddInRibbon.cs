/*
 * Supplies the Excel ribbon for the reporting add-in and answers every ribbon callback Office
 * makes for it. Office first fetches the ribbon XML through GetCustomUI and then calls
 * AddInRibbon_Load, which stores the IRibbonUI that RefreshUI later invalidates so Office
 * re-queries the getters for labels, images, enabled, visible and pressed state. Clicks come in
 * through OnButtonAction, OnToggleButtonAction and OnDynamicMenuButtonAction; the private handlers
 * they route to mostly forward to the active template controller reached through
 * Globals.ThisAddIn.ApplicationController. The two dynamic menus are built as XML at runtime, and
 * their image attributes carry "#culture:" or "#datasource:" strings that AddInRibbon_LoadImage
 * turns back into icons drawn on the fly. Toggle handlers depend on the tracking fields being
 * written just before they run, and the chosen preview format is kept between clicks.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Excel.AddIn;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{

    [ComVisible(true)]
    public partial class AddInRibbon : IRibbonExtensibility
    {
        #region Static fields
        /// <summary>
        /// Each CTRL_ value has to equal a control id in the ribbon XML, because the callbacks
        /// switch on control.Id. An id that matches no case falls to the default branch: disabled,
        /// hidden, a null label or image, or an exception, depending on the callback.
        /// </summary>
        private const string CTRL_tab_Cyledex = "tab_Cyledex";
        private const string CTRL_tb_IsTemplate = "tb_IsTemplate";
        private const string CTRL_cmd_LoadDataSourcePackage = "cmd_LoadDataSourcePackage";
        private const string CTRL_grp_View = "grp_View";
        private const string CTRL_tb_StructureVisible = "tb_StructureVisible";
        private const string CTRL_tb_DataSourcesVisible = "tb_DataSourcesVisible";
        private const string CTRL_tb_QuickBuilderVisible = "tb_QuickBuilderVisible";
        private const string CTRL_tb_LivePreviewVisible = "tb_LivePreviewVisible";
        private const string CTRL_cmd_ShowElementTags = "cmd_ShowElementTags";
        private const string CTRL_tb_IsInDesignMode = "tb_IsInDesignMode";
        private const string CTRL_tb_ParagraphMarks = "tb_ParagraphMarks";
        private const string CTRL_tb_ViewGridlines = "tb_ViewGridlines";
        private const string CTRL_tb_EndUserMode = "tb_EndUserMode";
        private const string CTRL_grp_Preview = "grp_Preview";
        private const string CTRL_spl_Preview = "spl_Preview";
        private const string CTRL_cmd_Preview = "cmd_Preview";
        private const string CTRL_cmd_PreviewWord = "cmd_PreviewWord";
        private const string CTRL_cmd_PreviewPdf = "cmd_PreviewPdf";
        private const string CTRL_dm_PreviewLanguage = "dm_PreviewLanguage";
        private const string CTRL_dm_EditPreviewData = "dm_EditPreviewData";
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

        /// <summary>
        /// Set only in AddInRibbon_Load. RefreshUI dereferences it, so RefreshUI can only run after
        /// Office has loaded the ribbon.
        /// </summary>
        private IRibbonUI _ribbon;
        private string _cyledexTabName;
        /// <summary>
        /// Holds the format used by the main Preview button. AddInRibbon_Load starts it at Pdf, and
        /// cmd_Preview_Click overwrites it with whatever format was last requested, so choosing
        /// Word once makes later plain Preview clicks pass Word.
        /// </summary>
        private SaveOptions _currentSaveOptions;

        //Internal tracking variables
        private bool _tb_IsTemplate_IsChecked;
        /// <summary>
        /// OnToggleButtonAction writes these fields from the pressed state Office supplies,
        /// immediately before calling the matching handler, which reads the field rather than a
        /// parameter. OnGetPressed does not read them; it derives the pressed state from the
        /// controller each time.
        /// </summary>
        private bool _tb_StructureVisible_IsChecked;
        private bool _tb_DataSourcesVisible_IsChecked;
        private bool _tb_QuickBuilderVisible_IsChecked;
        private bool _tb_LivePreviewVisible_IsChecked;
        private bool _tb_AreElementTagsShown_IsChecked;
        private bool _tb_ParagraphMarks_IsChecked;
        private bool _tb_ViewGridlines_IsChecked;
        private bool _tb_EndUserMode_IsChecked;



        /// <summary>
        /// Creates a new instance of <see cref="AddInRibbon"/>
        /// </summary>
        public AddInRibbon()
        {
        }

        /// <summary>
        /// Invalidate marks every control of this ribbon as stale, so Office calls getEnabled,
        /// getPressed, getLabel and the other getters again the next time it draws them. Any change
        /// to template or pane state needs this call before the ribbon shows it. The call is
        /// skipped once the add-in reports HasShutdown.
        /// </summary>
        public void RefreshUI()
        {
            if (!Globals.ThisAddIn.HasShutdown)
            {
                _ribbon.Invalidate();
            }
        }


        #region IRibbonExtensibility Members

        /// <summary>
        /// Office calls this to obtain the ribbon XML. The ribbonID argument is ignored, so every
        /// ribbon type receives the same embedded markup. If no manifest resource matches the name
        /// case-insensitively, GetResourceText returns null and so does this method.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText("Cyledex.Toolkit.Reporting.Excel.AddIn.AddInRibbon.xml");
        }

        #endregion

        #region Ribbon Callbacks

        /// <summary>
        /// Office calls this once the ribbon XML has loaded. Besides keeping the IRibbonUI for
        /// RefreshUI, it sets the tab caption that OnGetLabel returns and the default Pdf preview
        /// format.
        /// </summary>
        public void AddInRibbon_Load(IRibbonUI ribbonUI)
        {
            try
            {
                _ribbon = ribbonUI;
                _currentSaveOptions = SaveOptions.Pdf;
                _cyledexTabName = "Cyledex";
            }
            catch (Exception efatal)
            {
                // Most callbacks follow this pattern: show the full exception text to the user,
                // then rethrow so the failure still reaches the caller.
                NotificationBox.ShowError(efatal.ToString());
                throw efatal;
            }
        }

        /// <summary>
        /// Turns an image name from the ribbon XML into a COM picture. The name takes one of three
        /// forms, tested in order: a "#culture:" prefix followed by a culture name, a
        /// "#datasource:" prefix followed by a hex colour, or a plain resource name.
        /// </summary>
        public stdole.IPictureDisp AddInRibbon_LoadImage(string imageName)
        {
            try
            {
                // For example, "#culture:fr-FR" yields cultureName "fr-FR". The lookup uses
                // case-sensitive string Equals against PreviewCultures. If nothing matches,
                // FirstOrDefault gives null, GetCultureIcon32 throws when it reads the name, and
                // the catch below shows and rethrows the error.
                if (imageName.StartsWith("#culture:"))
                {
                    string cultureName = imageName.Substring("#culture:".Length);
                    var cultureInfo = Globals.ThisAddIn.ApplicationController.ActiveTemplateController.PreviewCultures.FirstOrDefault(ci => ci.Name.Equals(cultureName));
                    return PictureConverter.ImageToPictureDisp(this.GetCultureIcon32(cultureInfo));
                }


                // The hex text is the value OnGetDynamicMenuContent wrote with ToRgbHexString.
                // Color.FromHex parses it back, so the two methods have to agree on the format.
                if (imageName.StartsWith("#datasource:"))
                {
                    string colorHexString = imageName.Substring("#datasource:".Length);
                    var color = Cyledex.Toolkit.Documents.Color.FromHex(colorHexString);
                    return PictureConverter.ImageToPictureDisp(this.GetDataSourceIcon32(color));
                }

                // Any other name is passed to GetBitmapFromImageName, which also understands the
                // "specific:" prefix that selects the Excel-specific resource assembly.
                return this.GetIPictureDispFromImageName(imageName);
            }
            catch (Exception efatal)
            {
                NotificationBox.ShowError(efatal.ToString());
                throw efatal;
            }
        }


        /// <summary>
        /// Handles the buttons generated in OnGetDynamicMenuContent. The id prefix picks the action
        /// and the tag carries the value: a culture name for preview buttons and a data source name
        /// for edit-data buttons. A null, empty or whitespace tag makes the method return at once,
        /// without acting or refreshing. Unlike most callbacks, this method has no try/catch, so
        /// its exceptions are not shown through NotificationBox here.
        /// </summary>
        public void OnDynamicMenuButtonAction(IRibbonControl control)
        {
            var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;

            if (string.IsNullOrWhiteSpace(control.Tag))
            {
                return;
            }

            // The tag is matched by exact name against PreviewCultures. If no culture matches,
            // PreviewCulture is set to null.
            if (control.Id.StartsWith("cmd_Preview_"))
            {
                ctrl.PreviewCulture = ctrl.PreviewCultures.FirstOrDefault(ci => ci.Name.Equals(control.Tag));
            }
            else if (control.Id.StartsWith("cmd_EditPreviewData_"))
            {
                string dsName = control.Tag;
                // TryGet looks the data source up by the name stored in the tag, which is the data
                // source's Name written when the menu was built.
                if (!ctrl.Template.DataSources.TryGet(dsName, out var ds))
                {
                    NotificationBox.ShowError("Unknown data source name '" + dsName + "'.");
                }

                ctrl.EditDataSourcePreviewData(ds);
            }
            else
            {
                throw new Exception("Control '" + control.Id + "' not handled by method OnDynamicMenuButtonAction.");
            }

            // The refresh makes Office call OnGetDynamicMenuLabel again, so the language menu
            // caption shows the culture just chosen.
            RefreshUI();
        }

        /// <summary>
        /// Returns the captions of the two dynamic menus. The language menu shows the current
        /// preview culture's three-letter ISO language name in upper case; a culture whose name is
        /// "eng" appears as "ENG". It shows an empty string when no template controller is active.
        /// Any other id throws.
        /// </summary>
        public string OnGetDynamicMenuLabel(IRibbonControl control)
        {
            switch (control.Id)
            {
                case CTRL_dm_PreviewLanguage:
                    var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;
                    if (ctrl == null)
                    {
                        return "";
                    }

                    return ctrl.PreviewCulture.ThreeLetterISOLanguageName.ToUpper();
                case CTRL_dm_EditPreviewData:
                    return "Edit Data";
                default:
                    throw new Exception("Control '" + control.Id + "' not handled by method OnGetDynamicMenuLabel.");

            }
        }

        /// <summary>
        /// Office calls this when a dynamic menu opens and expects customUI menu XML in return. One
        /// button is added per preview culture or per data source. Both menus read from the
        /// template controller without a null check, so they rely on OnGetEnabled disabling them
        /// while no template is active.
        /// </summary>
        public string OnGetDynamicMenuContent(IRibbonControl control)
        {
            var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;

            switch (control.Id)
            {
                case CTRL_dm_PreviewLanguage:
                    var sb = new StringBuilder();
                    sb.AppendLine(@"<menu itemSize=""large"" xmlns=""http://schemas.microsoft.com/office/2006/01/customui"">");
                    foreach (var cultureInfo in ctrl.PreviewCultures)
                    {
                        // For a culture named "fr-FR", the button gets the id "cmd_Preview_"
                        // followed by its LCID, its DisplayName as label, "fr-FR" as description
                        // and tag, and the image "#culture:fr-FR". The tag flows back to
                        // OnDynamicMenuButtonAction and the image string to AddInRibbon_LoadImage.
                        // The onAction value names a callback method, so renaming
                        // OnDynamicMenuButtonAction would break these buttons.
                        sb.AppendLine(
                            string.Format(@"<button id=""cmd_Preview_{0}"" label=""{1}"" description=""{2}""", cultureInfo.LCID, cultureInfo.DisplayName, cultureInfo.Name)
                            + $" tag=\"{cultureInfo.Name}\" image=\"#culture:{cultureInfo.Name}\" onAction=\"OnDynamicMenuButtonAction\" />");
                    }
                    sb.AppendLine("</menu>");
                    return sb.ToString();

                case CTRL_dm_EditPreviewData:
                    var dss = ctrl.Template.DataSources;
                    // The same variable sb is reassigned here because both case blocks share one
                    // switch scope.
                    sb = new StringBuilder();
                    sb.AppendLine(@"<menu itemSize=""normal"" xmlns=""http://schemas.microsoft.com/office/2006/01/customui"">");
                    foreach (var ds in dss)
                    {
                        // The controller supplies the icon colour for each data source. It is
                        // written into the image attribute as hex and rebuilt by
                        // AddInRibbon_LoadImage.
                        var color = ctrl.GetDataSourceIconColor(ds);
                        // The id is built from the data source object's hash code, while the tag
                        // carries the Name that OnDynamicMenuButtonAction uses for the lookup.
                        sb.AppendLine(
                            string.Format(@"<button id=""cmd_EditPreviewData_{0}"" label=""{1}""", ds.GetHashCode(), ds.Name)
                            + $" tag=\"{ds.Name}\" image=\"#datasource:{color.ToRgbHexString()}\" onAction=\"OnDynamicMenuButtonAction\" />");
                    }
                    sb.AppendLine("</menu>");
                    return sb.ToString();
                default:
                    throw new Exception("Control '" + control.Id + "' not handled by method OnGetDynamicMenuLabel.");
            }
        }

        /// <summary>
        /// Supplies dynamic labels for just two controls: the tab caption set in AddInRibbon_Load
        /// and the data sources toggle. Every other id gets null.
        /// </summary>
        public string OnGetLabel(IRibbonControl control)
        {
            try
            {
                var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;

                switch (control.Id)
                {
                    case CTRL_tab_Cyledex:
                        return _cyledexTabName;
                    case CTRL_tb_DataSourcesVisible:
                        return "Data Source";
                }

                return null;
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }


        /// <summary>
        /// Returns GDI+ images for the two controls with dynamic images and null for the rest. The
        /// "specific:" prefix loads from the Excel implementation assembly instead of the shared
        /// Office one.
        /// </summary>
        public Image OnGetImage_2007(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case CTRL_tb_DataSourcesVisible:
                        return GetBitmapFromImageName("DataSource_32.png");
                    case CTRL_cmd_Preview:
                        return GetBitmapFromImageName("specific:PreviewExcel_32.png");
                    default:
                        return null;
                }
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }

        /// <summary>
        /// Wraps OnGetImage_2007's result as the IPictureDisp that the COM ribbon interface
        /// expects. A null image is passed through as null rather than converted.
        /// </summary>
        public stdole.IPictureDisp OnGetImage(IRibbonControl control)
        {
            try
            {
                Image image = OnGetImage_2007(control);
                if (image == null)
                {
                    return null;
                }

                return PictureConverter.ImageToPictureDisp(image);
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }

        /// <summary>
        /// Decides which controls can be clicked. The template toggle only needs an active
        /// workbook, and most other controls need an active template controller. Preview also needs
        /// IsPreviewAvailable, and each add-element button asks the controller whether that element
        /// type fits the current range. Settings, help and about are always enabled, and unlisted
        /// ids are disabled. Because &amp;&amp; short-circuits, ctrl is never dereferenced while
        /// templateActive is false. Office caches these answers until RefreshUI invalidates the
        /// ribbon.
        /// </summary>
        public bool OnGetEnabled(IRibbonControl control)
        {
            try
            {
                var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;
                var templateActive = ctrl != null;

                switch (control.Id)
                {
                    case CTRL_tb_IsTemplate:
                        // Tests the application controller's ActiveWorkbook, not the one on the
                        // Excel Application object, so the template toggle can be enabled before
                        // any template exists.
                        return Globals.ThisAddIn.ApplicationController.ActiveWorkbook != null;
                    case CTRL_cmd_LoadDataSourcePackage:
                        return templateActive;
                    case CTRL_tb_StructureVisible:
                        return templateActive;
                    case CTRL_tb_DataSourcesVisible:
                        return templateActive;
                    case CTRL_tb_QuickBuilderVisible:
                        return templateActive;
                    case CTRL_tb_LivePreviewVisible:
                        return templateActive;
                    case CTRL_cmd_ShowElementTags:
                        return templateActive;
                    case CTRL_tb_ParagraphMarks:
                        return templateActive;
                    case CTRL_tb_ViewGridlines:
                        return templateActive;
                    case CTRL_tb_EndUserMode:
                        return templateActive;
                    case CTRL_spl_Preview:
                        // The split button and its main Preview button both check
                        // IsPreviewAvailable. The Word and PDF variants have no case here, so they
                        // fall to the default branch.
                        return templateActive && ctrl.IsPreviewAvailable;
                    case CTRL_cmd_Preview:
                        return templateActive && ctrl.IsPreviewAvailable;
                    case CTRL_dm_PreviewLanguage:
                        return templateActive;
                    case CTRL_dm_EditPreviewData:
                        return templateActive;
                    case CTRL_cmd_AddFieldElement:
                        // For example, with a template active, the Field button is enabled only
                        // when CanAddElementToCurrentRange(ElementType.Field) returns true for the
                        // current selection.
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Field);
                    case CTRL_cmd_AddListElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.List);
                    case CTRL_cmd_AddGroupElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Group);
                    case CTRL_cmd_AddSummaryFieldElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.SummaryField);
                    case CTRL_cmd_AddImageElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Image);
                    case CTRL_cmd_AddIfElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.If);
                    case CTRL_cmd_AddChartElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Chart);
                    case CTRL_cmd_AddHyperlinkElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Hyperlink);
                    case CTRL_cmd_AddSubDocumentElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.SubDocument);
                    case CTRL_cmd_AddBarcodeElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Barcode);
                    case CTRL_cmd_AddLabelElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Label);
                    case CTRL_cmd_AddVarElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Var);
                    case CTRL_cmd_AddContextElement:
                        return templateActive && ctrl.CanAddElementToCurrentRange(ElementType.Context);
                    case CTRL_cmd_ShowSettings:
                        return true;
                    case CTRL_cmd_ShowHelp:
                        return true;
                    case CTRL_cmd_ShowAboutForm:
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }

        /// <summary>
        /// Reports visibility by control id. The three groups and every listed command or toggle
        /// are visible except the help button. Ids with no case, including the two dynamic menus,
        /// return false.
        /// </summary>
        public bool OnGetVisible(IRibbonControl control)
        {
            try
            {
                var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;

                switch (control.Id)
                {
                    case CTRL_grp_View:
                    case CTRL_grp_Preview:
                    case CTRL_grp_TaggingElements:
                        return true;
                    case CTRL_tb_IsTemplate:
                        return true;
                    case CTRL_cmd_LoadDataSourcePackage:
                        return true;
                    case CTRL_tb_StructureVisible:
                        return true;
                    case CTRL_tb_DataSourcesVisible:
                        return true;
                    case CTRL_tb_QuickBuilderVisible:
                        return true;
                    case CTRL_tb_LivePreviewVisible:
                        return true;
                    case CTRL_cmd_ShowElementTags:
                        return true;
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
                        return true;
                    case CTRL_cmd_AddVarElement:
                        return true;
                    case CTRL_cmd_AddContextElement:
                        return true;
                    case CTRL_cmd_ShowSettings:
                        return true;
                    case CTRL_cmd_ShowHelp:
                        // Help is enabled by OnGetEnabled but reported hidden here, so it cannot
                        // be reached from the ribbon.
                        return false;
                    case CTRL_cmd_ShowAboutForm:
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }

        /// <summary>
        /// Office passes the toggle's new state in isPressed. Each case stores it in the matching
        /// tracking field first, because the handler called next reads that field. Ids without a
        /// case throw; the error is shown and rethrown.
        /// </summary>
        public void OnToggleButtonAction(IRibbonControl control, bool isPressed)
        {
            try
            {
                switch (control.Id)
                {
                    case CTRL_tb_IsTemplate:
                        _tb_IsTemplate_IsChecked = isPressed;
                        tb_IsTemplate_Click();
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
                        throw new Exception(string.Format("Control '{0}' does not handle the onAction event", control.Id));
                }
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }

        }

        /// <summary>
        /// Routes plain button clicks to their handlers. The main Preview button passes the
        /// remembered _currentSaveOptions, while the Word and PDF buttons pass fixed values that
        /// cmd_Preview_Click then stores as the new default. For example, clicking PDF and then
        /// Preview passes Pdf both times.
        /// </summary>
        public void OnButtonAction(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case CTRL_cmd_LoadDataSourcePackage:
                        cmd_LoadDataSourcePackage_Click();
                        break;
                    case CTRL_cmd_ShowElementTags:
                        cmd_ShowElementTags_Click();
                        break;
                    case CTRL_cmd_Preview:
                        cmd_Preview_Click(_currentSaveOptions);
                        break;
                    case CTRL_cmd_PreviewWord:
                        cmd_Preview_Click(SaveOptions.Word);
                        break;
                    case CTRL_cmd_PreviewPdf:
                        cmd_Preview_Click(SaveOptions.Pdf);
                        break;
                    case CTRL_cmd_AddFieldElement:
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
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }

        /// <summary>
        /// Computes each toggle's pressed state from live state instead of the tracking fields, so
        /// a task pane closed some other way shows as unpressed after the next invalidation. The
        /// template toggle is pressed exactly when a template controller is active. Paragraph marks
        /// and gridlines always report unpressed, and the end-user toggle follows the controller's
        /// UserExperienceMode. Any other id throws.
        /// </summary>
        public bool OnGetPressed(IRibbonControl control)
        {
            try
            {
                ExcelTemplateController ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;
                bool templateActive = ctrl != null;
                switch (control.Id)
                {
                    case CTRL_tb_IsTemplate:
                        return templateActive;
                    case CTRL_tb_StructureVisible:
                        // Each pane toggle is pressed only when a template is active and that pane
                        // manager reports IsOpen; the ctrl null test keeps the property access
                        // from running without a controller.
                        return (ctrl != null && ctrl.ElementsTaskPaneManager.IsOpen) && templateActive;
                    case CTRL_tb_DataSourcesVisible:
                        return (ctrl != null && ctrl.DataSourcesTaskPaneManager.IsOpen) && templateActive;
                    case CTRL_tb_QuickBuilderVisible:
                        return (ctrl != null && ctrl.QuickBuilderTaskPaneManager.IsOpen) && templateActive;
                    case CTRL_tb_LivePreviewVisible:
                        return (ctrl != null && ctrl.LivePreviewTaskPaneManager.IsOpen) && templateActive;
                    case CTRL_tb_ParagraphMarks:
                        return false;
                    case CTRL_tb_ViewGridlines:
                        return false;
                    case CTRL_tb_EndUserMode:
                        return ctrl != null && ctrl.UserExperienceMode == UserExperienceMode.EndUser;
                    default:
                        throw new Exception(string.Format("Control '{0}' does not handle the onAction event", control.Id));
                }
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }

        /// <summary>
        /// Supplies the longer descriptions for the Variable and Context element buttons. Every
        /// other control gets an empty string, meaning no description.
        /// </summary>
        public string OnGetDescription(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case CTRL_cmd_AddVarElement:
                        return "Acts as a variable with a set value. A Variable tagging element value can be used in expressions in other tagging elements.";
                    case CTRL_cmd_AddContextElement:
                        return "Acts as a data context for its nested tagging elements.";
                    default:
                        return String.Empty;
                }
            }
            catch (Exception eFatal)
            {
                NotificationBox.ShowError(eFatal.ToString());
                throw eFatal;
            }
        }
        #endregion

        /// <summary>
        /// When checked, turns the Excel application's active workbook into a template; when
        /// unchecked, converts it back to an ordinary workbook. The refresh is needed because
        /// almost every enabled and pressed state depends on whether a template controller now
        /// exists.
        /// </summary>
        private void tb_IsTemplate_Click()
        {
            var ctrl = Globals.ThisAddIn.ApplicationController;
            if (_tb_IsTemplate_IsChecked)
            {
                ctrl.CreateTemplateFromSpreadsheet(Globals.ThisAddIn.Application.ActiveWorkbook);
            }
            else
            {
                ctrl.ConvertToOrdinaryWorkbook(Globals.ThisAddIn.Application.ActiveWorkbook);
            }

            RefreshUI();
        }


        #region Ribbon Region Settings

        /// <summary>
        /// Unlike the ribbon callbacks, failures here are caught and shown with only the exception
        /// message. They are not rethrown, so the click completes normally.
        /// </summary>
        private void cmd_LoadDataSourcePackage_Click()
        {
            try
            {
                Globals.ThisAddIn.ApplicationController.ActiveTemplateController.LoadDataSourcePackage();
            }
            catch (Exception excc)
            {
                NotificationBox.ShowError("Error occurred while loading the selected data source package file. Details: " + excc.Message);
            }
        }

        /// <summary>
        /// This and the next three handlers copy the stored toggle state into a pane manager's
        /// IsOpen. They need an active template controller, which OnGetEnabled guarantees by
        /// disabling these toggles when none exists. They do not call RefreshUI.
        /// </summary>
        private void tb_StructureVisible_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = _tb_StructureVisible_IsChecked;
        }

        private void tb_DataSourcesVisible_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.DataSourcesTaskPaneManager.IsOpen = _tb_DataSourcesVisible_IsChecked;
        }

        private void tb_QuickBuilderVisible_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.QuickBuilderTaskPaneManager.IsOpen = _tb_QuickBuilderVisible_IsChecked;
        }

        private void tb_LivePreviewVisible_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.LivePreviewTaskPaneManager.IsOpen = _tb_LivePreviewVisible_IsChecked;
        }

        /// <summary>
        /// Reaches the active template controller through ExcelApplicationController.This rather
        /// than through Globals.ThisAddIn.
        /// </summary>
        private void cmd_ShowElementTags_Click()
        {
            ExcelApplicationController.This.ActiveTemplateController.HighlightTaggingElement();
        }

        private void tb_ParagraphMarks_Click()
        {

        }

        private void tb_ViewGridlines_Click()
        {

        }

        private void tb_EndUserMode_Click()
        {

        }

        #endregion
        #region Ribbon Region Preview
        /// <summary>
        /// Stores the requested format before generating, so the default changes even if generation
        /// fails. Errors are shown with their message and swallowed, and the ribbon is refreshed in
        /// both cases so preview availability is re-queried.
        /// </summary>
        private void cmd_Preview_Click(SaveOptions saveOptions)
        {
            _currentSaveOptions = saveOptions;
            try
            {
                Globals.ThisAddIn.ApplicationController.ActiveTemplateController.GenerateSpreadsheet();
            }
            catch (Exception excc)
            {
                NotificationBox.ShowError("An unspecified error has occured during document generation: " + excc.Message);
            }

            RefreshUI();
        }
        #endregion
        #region Ribbon Region Tagging Elements

        /// <summary>
        /// Every add-element handler follows the same two steps: open the elements task pane, then
        /// ask the controller to add an element of that type at the current range. Availability for
        /// each type was already checked by OnGetEnabled through CanAddElementToCurrentRange.
        /// </summary>
        private void cmd_AddFieldElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Field);
        }

        private void cmd_AddListElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.List);
        }

        private void cmd_AddGroupElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Group);
        }

        private void cmd_AddImageElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Image);
        }

        private void cmd_AddIfElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.If);
        }

        private void cmd_AddChartElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Chart);
        }

        private void cmd_AddHyperlinkElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Hyperlink);
        }

        private void cmd_AddSummaryFieldElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.SummaryField);
        }

        private void cmd_AddSubDocumentElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.SubDocument);
        }

        private void cmd_AddBarcodeElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Barcode);
        }

        private void cmd_AddLabelElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Label);
        }

        private void cmd_AddVarElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Var);
        }

        private void cmd_AddContextElement_Click()
        {
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.ElementsTaskPaneManager.IsOpen = true;
            Globals.ThisAddIn.ApplicationController.ActiveTemplateController.AddElementToCurrentRange(ElementType.Context);
        }
        #endregion
        #region Ribbon Region Settings and Help
        /// <summary>
        /// Calls UtilityMethods.ShowHelp with null as its argument. Any exception is shown with its
        /// full text and not rethrown.
        /// </summary>
        private void cmd_ShowHelp_Click()
        {
            try
            {
                UtilityMethods.ShowHelp(null);
            }
            catch (Exception excc)
            {
                NotificationBox.ShowError(excc.ToString());
            }
        }
        #endregion

        #region Helpers

        private Image GetBitmapFromImageName(string imageName)
        {
            // This code fixes an issue with NullReferenceException thrown when trying to get resource streams
            //            
            // Application.ResourceAssembly is null when we are not in WPF context
            // which implies that Application.GetResourceStream will access the Application.ResourceAssembly property
            // if the Application.ResourceAssembly property value is null an exception will be thrown
            //
            // The below code makes sure the Application object is initialized 
            // so the Application.ResourceAssembly property would not be null
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.Windows.Application).TypeHandle);

            // Names without a prefix resolve to the shared Office implementation assembly, and
            // names prefixed "specific:" resolve to the Excel implementation assembly. For
            // example, "DataSource_32.png" is read from the shared assembly, while
            // "specific:PreviewExcel_32.png" becomes "PreviewExcel_32.png" in the Excel assembly's
            // Resources/Images folder.
            bool isLocal = true;
            if (imageName.StartsWith("specific:"))
            {
                isLocal = false;
                imageName = imageName.Substring("specific:".Length);
            }

            System.Windows.Resources.StreamResourceInfo sriRet;

            try
            {
                Uri uriCallerAssembly;
                if (isLocal)
                {
                    // These are WPF pack URIs of the form assembly-name;component/path, so the
                    // image has to be compiled into that assembly as a WPF resource at this path.
                    uriCallerAssembly = new Uri("pack://application:,,,/Cyledex.Toolkit.Reporting.OFFICE.AddIn.Implementation;component/Resources/Images/" + imageName);
                }
                else
                {
                    uriCallerAssembly = new Uri("pack://application:,,,/Cyledex.Toolkit.Reporting.Excel.AddIn.Implementation;component/Resources/Images/" + imageName);
                }

                sriRet = System.Windows.Application.GetResourceStream(uriCallerAssembly);
            }
            catch (Exception excc)
            {
                // The new exception keeps the original as its inner exception and adds the image
                // name, which the calling callback shows before rethrowing.
                throw new Exception(string.Format("A Ribbon UI Control image '{0}' cannot be loaded. {1}", imageName, excc.Message), excc);
            }

            // The resource stream is left open, because GDI+ requires the stream behind
            // Image.FromStream to stay open for as long as the image is in use.
            return Image.FromStream(sriRet.Stream);
        }

        private stdole.IPictureDisp GetIPictureDispFromImageName(string imageName)
        {
            return PictureConverter.ImageToPictureDisp(this.GetBitmapFromImageName(imageName));
        }

        /// <summary>
        /// Scans the executing assembly's manifest resource names in order and reads the first one
        /// equal to resourceName under a case-insensitive ordinal comparison. The reader, and with
        /// it the stream, is disposed after ReadToEnd, and null is returned when no name matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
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
        /// Draws a 32 by 32 bitmap with the culture's three-letter ISO language code in upper case,
        /// bold at 9.5 points, starting at the top-left corner in a fixed RGB colour. The rest of
        /// the bitmap is left untouched, so it stays transparent. The cultureInfo argument must not
        /// be null.
        /// </summary>
        private Image GetCultureIcon32(CultureInfo cultureInfo)
        {
            var img = new System.Drawing.Bitmap(32, 32);
            Graphics g = System.Drawing.Graphics.FromImage(img);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            g.DrawString(cultureInfo.ThreeLetterISOLanguageName.ToUpper(), new System.Drawing.Font("Segoe UI", 9.5f, System.Drawing.FontStyle.Bold), new SolidBrush(System.Drawing.Color.FromArgb(43, 87, 154)), 0, 0);
            return img;
        }

        /// <summary>
        /// Draws a 16 by 16 bitmap with an 8 by 8 square at offset 4, which centres it. The square
        /// is filled with the data source colour at alpha 166 out of 255 and outlined in the same
        /// colour with the alpha it came with. For example, an opaque red gives a translucent red
        /// fill inside a solid red one-pixel border.
        /// </summary>
        private Image GetDataSourceIcon32(Cyledex.Toolkit.Documents.Color dataSourceIconColor)
        {
            var img = new Bitmap(16,16);
            Graphics g = Graphics.FromImage(img);

            var color = System.Drawing.Color.FromArgb(dataSourceIconColor.ToArgb());
            var color166 = System.Drawing.Color.FromArgb(166, color);

            g.FillRectangle(new SolidBrush(color166), new System.Drawing.Rectangle(4, 4, 8, 8));
            g.DrawRectangle(new System.Drawing.Pen(color, 1), new System.Drawing.Rectangle(4, 4, 8, 8));
            return img;
        }
        #endregion

        #region PictureConverter subcalss declaration
        /// <summary>
        /// Deriving from AxHost gives access to its protected static methods that convert between
        /// GDI+ images and COM IPictureDisp objects, the type ribbon image callbacks must return.
        /// The private constructor keeps the class from being instantiated.
        /// </summary>
        private class PictureConverter : AxHost
        {
            private PictureConverter() : base(String.Empty) { }

            public static stdole.IPictureDisp ImageToPictureDisp(Image image)
            {
                return (stdole.IPictureDisp)AxHost.GetIPictureDispFromPicture(image);
            }

            /// <summary>
            /// Converts the icon to a bitmap first, then uses the same image conversion as
            /// ImageToPictureDisp.
            /// </summary>
            public static stdole.IPictureDisp IconToPictureDisp(System.Drawing.Icon icon)
            {
                return ImageToPictureDisp(icon.ToBitmap());
            }

            /// <summary>
            /// Performs the reverse conversion, from a COM picture back to a GDI+ image, through
            /// AxHost.
            /// </summary>
            public static Image PictureDispToImage(stdole.IPictureDisp picture)
            {
                return AxHost.GetPictureFromIPicture(picture);
            }
        }
        #endregion
    }
}
