/*
 * Character box whose width is the fallback font's measurement of a looked-up string, with a
 * trailing width that starts equal to that width.
 */
using Cyledex.Documents.ObjectModel;
using Font = Cyledex.Drawing.Font;

internal sealed class SpaceBox : CharacterBox, ITrailingSpace
{
    #region fields

    private double trailingWidth;

    #endregion fields

    #region constructors
    public SpaceBox(Element element, ILineParent parentLayout, CharacterFormat format, Font normalFont, Font fallbackFont)
        : base(element, parentLayout, 0, 0, fallbackFont.MeasureString(NameLookup.GetString(168535011)), format, normalFont, fallbackFont)
    {
        SetTrailingWidth(GetWidth());
    }
    #endregion constructors

    #region methods

    public double GetTrailingWidth()
    {
        return trailingWidth;
    }

    public void SetTrailingWidth(double value)
    {
        trailingWidth = value;
    }

    /// <summary>
    /// Copies the trailing width into the box width: if the measured width is 2.5 and
    /// SetTrailingWidth(0) is called first, this call makes the width 0.
    /// </summary>
    public void ApplyTrailingWidth()
    {
        SetWidth(GetTrailingWidth());
    }

    #endregion methods
}
