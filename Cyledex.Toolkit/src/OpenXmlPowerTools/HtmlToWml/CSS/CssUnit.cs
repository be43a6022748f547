/*
 * Names CSS value units: None for a bare number and Percent, followed by the length, angle, time
 * and frequency units, numbered from zero in order.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

// ReSharper disable CheckNamespace

namespace OpenXmlPowerTools.HtmlToWml.CSS
{
    internal enum CssUnit
    {
        None,
        Percent,
        EM,
        EX,
        PX,
        GD,
        REM,
        VW,
        VH,
        VM,
        CH,
        MM,
        CM,
        IN,
        PT,
        PC,
        DEG,
        GRAD,
        RAD,
        TURN,
        MS,
        S,
        Hz,
        kHz
    }
}
