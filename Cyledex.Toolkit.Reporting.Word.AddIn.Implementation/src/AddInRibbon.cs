using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Microsoft.Office.Core;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
    /// <summary>
    /// The Word add-in's ribbon (AddInRibbon.xml): the template toggle, the task panes, the element tags, the
    /// preview and its data, and one button per element type (its tag names the <see cref="ElementType"/>).
    /// </summary>
    [ComVisible(true)]
    public class AddInRibbon : IRibbonExtensibility
    {
        private const string CTRL_tb_IsTemplate = "tb_IsTemplate";
        private const string CTRL_cmd_LoadDataSourcePackage = "cmd_LoadDataSourcePackage";
        private const string CTRL_cmd_UpgradeLegacyTemplate = "cmd_UpgradeLegacyTemplate";
        private const string CTRL_tb_StructureVisible = "tb_StructureVisible";
        private const string CTRL_tb_DataSourcesVisible = "tb_DataSourcesVisible";
        private const string CTRL_tb_QuickBuilderVisible = "tb_QuickBuilderVisible";
        private const string CTRL_tb_LivePreviewVisible = "tb_LivePreviewVisible";
        private const string CTRL_tb_ShowElementTags = "tb_ShowElementTags";
        private const string CTRL_cmd_PreviewWord = "cmd_PreviewWord";
        private const string CTRL_cmd_PreviewPdf = "cmd_PreviewPdf";
        private const string CTRL_dm_EditPreviewData = "dm_EditPreviewData";

        private IRibbonUI _ribbon;

        private static WordApplicationController ApplicationController => Globals.ThisAddIn.ApplicationController;

        private static WordTemplateController TemplateController => ApplicationController.ActiveTemplateController;

        /// <summary>
        /// Makes Office ask every get* callback again; _ribbon is set when the ribbon has loaded.
        /// </summary>
        public void RefreshUI()
        {
            if (!Globals.ThisAddIn.HasShutdown)
            {
                _ribbon.Invalidate();
            }
        }

        public string GetCustomUI(string ribbonID)
        {
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Cyledex.Toolkit.Reporting.Word.AddIn.AddInRibbon.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        public void AddInRibbon_Load(IRibbonUI ribbonUI)
        {
            _ribbon = ribbonUI;
        }

        public bool OnGetEnabled(IRibbonControl control)
        {
            switch (control.Id)
            {
                case CTRL_tb_IsTemplate:
                    return ApplicationController.ActiveDocument != null;
                case CTRL_cmd_UpgradeLegacyTemplate:
                    return TemplateController != null && TemplateController.Template.LegacyCompatibilityMode;
                default:
                    return TemplateController != null;
            }
        }

        public bool OnGetPressed(IRibbonControl control)
        {
            var ctrl = TemplateController;
            switch (control.Id)
            {
                case CTRL_tb_IsTemplate:
                    return ctrl != null;
                case CTRL_tb_StructureVisible:
                    return ctrl != null && ctrl.ElementsTaskPaneManager.IsOpen;
                case CTRL_tb_DataSourcesVisible:
                    return ctrl != null && ctrl.DataSourcesTaskPaneManager.IsOpen;
                case CTRL_tb_QuickBuilderVisible:
                    return ctrl != null && ctrl.QuickBuilderTaskPaneManager.IsOpen;
                case CTRL_tb_LivePreviewVisible:
                    return ctrl != null && ctrl.LivePreviewTaskPaneManager.IsOpen;
                case CTRL_tb_ShowElementTags:
                    return ctrl != null && ctrl.AreElementContentControlTagsShown;
                default:
                    throw new Exception("Control '" + control.Id + "' not handled by method OnGetPressed.");
            }
        }

        public void OnToggleAction(IRibbonControl control, bool pressed)
        {
            var ctrl = TemplateController;
            switch (control.Id)
            {
                case CTRL_tb_IsTemplate:
                    if (pressed)
                        ApplicationController.CreateTemplateFromDocument(ApplicationController.ActiveDocument);
                    else
                        ApplicationController.ConvertToOrdinaryDocument(ApplicationController.ActiveDocument);
                    break;
                case CTRL_tb_StructureVisible:
                    ctrl.ElementsTaskPaneManager.IsOpen = pressed;
                    break;
                case CTRL_tb_DataSourcesVisible:
                    ctrl.DataSourcesTaskPaneManager.IsOpen = pressed;
                    break;
                case CTRL_tb_QuickBuilderVisible:
                    ctrl.QuickBuilderTaskPaneManager.IsOpen = pressed;
                    break;
                case CTRL_tb_LivePreviewVisible:
                    ctrl.LivePreviewTaskPaneManager.IsOpen = pressed;
                    break;
                case CTRL_tb_ShowElementTags:
                    ctrl.AreElementContentControlTagsShown = pressed;
                    break;
                default:
                    throw new Exception("Control '" + control.Id + "' not handled by method OnToggleAction.");
            }

            RefreshUI();
        }

        public void OnButtonAction(IRibbonControl control)
        {
            var ctrl = TemplateController;
            try
            {
                switch (control.Id)
                {
                    case CTRL_cmd_LoadDataSourcePackage:
                        ctrl.LoadDataSourcePackage();
                        break;
                    case CTRL_cmd_UpgradeLegacyTemplate:
                        ctrl.UpgradeLegacyTemplate();
                        break;
                    case CTRL_cmd_PreviewWord:
                        ctrl.GenerateDocument(SaveOptions.Word);
                        break;
                    case CTRL_cmd_PreviewPdf:
                        ctrl.GenerateDocument(SaveOptions.Pdf);
                        break;
                    default:
                        throw new Exception("Control '" + control.Id + "' not handled by method OnButtonAction.");
                }
            }
            catch (Exception excc)
            {
                NotificationBox.ShowError(excc.Message);
            }

            RefreshUI();
        }

        public bool OnGetAddElementEnabled(IRibbonControl control) =>
            TemplateController != null && TemplateController.CanAddElementToCurrentRange(GetElementType(control));

        /// <summary>
        /// The elements pane opens first, so it shows the element when it appears.
        /// </summary>
        public void OnAddElementAction(IRibbonControl control)
        {
            TemplateController.ElementsTaskPaneManager.IsOpen = true;
            TemplateController.AddElementToCurrentRange(GetElementType(control));
            RefreshUI();
        }

        /// <summary>
        /// The preview data menu: one button per data source of the active template, its name in the tag.
        /// </summary>
        public string OnGetDynamicMenuContent(IRibbonControl control)
        {
            if (control.Id != CTRL_dm_EditPreviewData)
                throw new Exception("Control '" + control.Id + "' not handled by method OnGetDynamicMenuContent.");

            var sb = new StringBuilder();
            sb.AppendLine(@"<menu itemSize=""normal"" xmlns=""http://schemas.microsoft.com/office/2006/01/customui"">");
            foreach (var ds in TemplateController.Template.DataSources)
            {
                sb.AppendLine(string.Format(@"<button id=""cmd_EditPreviewData_{0}"" label=""{1}"" tag=""{1}"" onAction=""OnDynamicMenuButtonAction"" />", ds.GetHashCode(), ds.Name));
            }
            sb.AppendLine("</menu>");
            return sb.ToString();
        }

        public void OnDynamicMenuButtonAction(IRibbonControl control)
        {
            var ctrl = TemplateController;
            if (!ctrl.Template.DataSources.TryGet(control.Tag, out var ds))
            {
                NotificationBox.ShowError("Unknown data source name '" + control.Tag + "'.");
                return;
            }

            ctrl.EditDataSourcePreviewData(ds);
            RefreshUI();
        }

        private static ElementType GetElementType(IRibbonControl control) => (ElementType)Enum.Parse(typeof(ElementType), control.Tag);
    }
}
