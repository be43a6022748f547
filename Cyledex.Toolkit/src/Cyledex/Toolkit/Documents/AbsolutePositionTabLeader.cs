using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the fill character for the leader of the absolute Tab.
    /// </summary>
    [ComVisible(true)]
    public enum AbsolutePositionTabLeader
    {
        /// <summary>
        /// No Leader.
        /// </summary>
        None,

        /// <summary>
        /// A line of dot characters.
        /// </summary>
        Dot,

        /// <summary>
        /// A line of hyphen characters.
        /// </summary>
        Hyphen,

        /// <summary>
        /// A continuous underline under the absolute position tab.
        /// </summary>
        Underscore,

        /// <summary>
        /// A line of middot characters.
        /// </summary>
        MiddleDot,
    }
}
