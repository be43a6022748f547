using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.TemplateManagement
{
    /// <summary>
    /// Specifies the docking positions of the TaskPane.
    /// </summary>
    [ComVisible(true)]
    public enum TaskPaneDockPosition
    {
        /// <summary>
        /// The taskpane is docked to the left side of the window.
        /// </summary>
        Left,

        /// <summary>
        /// The taskpane is docked to the top of the window.
        /// </summary>
        Top,

        /// <summary>
        /// The taskpane is docked to the right side of the window.
        /// </summary>
        Right,

        /// <summary>
        /// The taskpane is docked to the bottom of the window.
        /// </summary>
        Bottom,

        /// <summary>
        /// The taskpane is floating.
        /// </summary>
        Floating
    }
}
