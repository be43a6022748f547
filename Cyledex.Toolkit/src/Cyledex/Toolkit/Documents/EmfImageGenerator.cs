using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the generator used to produce EMF images.
    /// </summary>
    [ComVisible(true)]
    public enum EmfImageGenerator
    {
        /// <summary>
        /// The default generator is used.
        /// </summary>
        Default,

        /// <summary>
        /// The generator based on System.Drawing is used.
        /// </summary>
        SystemDrawingBasedGenerator,

        /// <summary>
        /// The library's own generator is used.
        /// </summary>
        CyledexGenerator
    }
}
