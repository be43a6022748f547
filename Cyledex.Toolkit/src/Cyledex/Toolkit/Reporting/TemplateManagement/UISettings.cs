#pragma warning disable 1591
#pragma warning disable 618


using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.TemplateManagement
{
    /// <summary>
    /// Represents application UI settings.
    /// </summary>
    [ComVisible(true)]
    public class UISettings
    {
        private ElementAppearanceType m_elementAppearanceType;
        /// <summary>
        /// Each pane gets its own instance, so changing one pane's dock position or width never
        /// affects another pane's settings.
        /// </summary>
        private TaskPaneSettings m_elementAddInSettings = new TaskPaneSettings() {DockPosition = TaskPaneDockPosition.Right, Width = 350};
        private TaskPaneSettings m_dataSourcesAddInSettings = new TaskPaneSettings() {DockPosition = TaskPaneDockPosition.Right, Width = 350};
        private TaskPaneSettings m_teableEditorAddInSettings = new TaskPaneSettings() {DockPosition = TaskPaneDockPosition.Right, Width = 350};
        /// <summary>
        /// Live preview is the only pane that docks on the left by default; the other three default
        /// to the right, all 350 wide.
        /// </summary>
        private TaskPaneSettings m_livePreviewSettings = new TaskPaneSettings() {DockPosition = TaskPaneDockPosition.Left, Width = 350};

        /// <summary>
        /// Internal constructor: callers outside the assembly cannot create settings and only
        /// receive an instance built here.
        /// </summary>
        internal UISettings()
        {
        }

        #region Public Properties

        /// <summary>
        /// Document element appearance.
        /// </summary>
        public ElementAppearanceType ElementAppearanceType
        {
            get { return m_elementAppearanceType; }
            set { m_elementAppearanceType = value; }
        }
        
        /// <summary>
        /// Document elements docking pane settings (elements and expressions).
        /// </summary>
        public TaskPaneSettings ElementsTaskPaneSettings
        {
            // Returns the stored instance, not a copy, so edits made through it change these
            // settings directly.
            get { return m_elementAddInSettings; }
            // No null check; a null assigned here is returned as is by the getter.
            set { m_elementAddInSettings = value; }
        }
        
        /// <summary>
        /// Data sources docking pane settings (data sources and variables).
        /// </summary>
        public TaskPaneSettings DataSourcesTaskPaneSettings
        {
            get { return m_dataSourcesAddInSettings; }
            set { m_dataSourcesAddInSettings = value; }
        }
        
        /// <summary>
        /// Quick builder docking pane settings.
        /// </summary>
        public TaskPaneSettings QuickBuilderTaskPaneSettings
        {
            // Backs the quick builder pane despite the field name.
            get { return m_teableEditorAddInSettings; }
            set { m_teableEditorAddInSettings = value; }
        }
        
        /// <summary>
        /// Live preview docking pane settings.
        /// </summary>
        public TaskPaneSettings LivePreviewTaskPaneSettings
        {
            get { return m_livePreviewSettings; }
            set { m_livePreviewSettings = value; }
        }
        
        #endregion
    }
}
