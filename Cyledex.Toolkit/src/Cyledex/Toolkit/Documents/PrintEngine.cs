using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the engine to render the document for printing.
    /// </summary>
    [ComVisible(true)]
    public enum PrintEngine
    {
        /// <summary>
        /// Prints the document using the default document engine. Currently uses the Cyledex printing engine.
        /// </summary>
        Default,

        /// <summary>
        /// Prints the document using the GDI+ 
        /// </summary>
        GdiPlus
    }
}
