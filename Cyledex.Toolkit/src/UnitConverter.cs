/*
 * Turns a CSS unit into its text suffix: Percent gives "%", None gives an empty string, Hz and kHz
 * keep the enum name's own casing, and every other unit gives its enum name in lowercase.
 */
using System;

internal static class UnitConverter
{
    #region Utility methods
    public static string FormatUnit(OpenXmlPowerTools.HtmlToWml.CSS.CssUnit unit)
    {
        if (unit == OpenXmlPowerTools.HtmlToWml.CSS.CssUnit.Percent)
        {
            return "%";
        }

        if (unit == OpenXmlPowerTools.HtmlToWml.CSS.CssUnit.Hz || unit == OpenXmlPowerTools.HtmlToWml.CSS.CssUnit.kHz)
        {
            return unit.ToString();
        }

        if (unit == OpenXmlPowerTools.HtmlToWml.CSS.CssUnit.None)
        {
            return string.Empty;
        }

        return unit.ToString().ToLower();
    }
    #endregion
}
