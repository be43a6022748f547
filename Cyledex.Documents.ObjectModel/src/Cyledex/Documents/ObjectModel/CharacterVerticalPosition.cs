#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies the vertical position of characters relative to the baseline.
    /// </summary>
    public enum CharacterVerticalPosition
    {
        /// <summary>
        /// Baseline is zero, so a default value leaves characters unshifted.
        /// </summary>
        Baseline = 0,
        Subscript = 1,
        Superscript = 2,
    }
}
#pragma warning restore 1591
