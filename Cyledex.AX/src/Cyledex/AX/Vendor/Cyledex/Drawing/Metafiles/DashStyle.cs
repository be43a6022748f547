/*
 * Names line dash patterns 0 to 5, numbered the same way as LineStyle.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles
{
    internal enum DashStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5,
    }
}
