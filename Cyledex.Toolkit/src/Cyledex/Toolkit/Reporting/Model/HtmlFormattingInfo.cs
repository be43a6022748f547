using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents formatting configuration object for HTML in cyledex template engine (cyledex template language) as <see cref="IFormattingInfo"/>.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HtmlFormattingInfo : IFormattingInfo
    {
        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The debugger display uses this text through the DebuggerDisplay attribute.
            return Resources.HtmlFormattingInfoString;
        }
    }
}
