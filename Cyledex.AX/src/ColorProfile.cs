/// <summary>
/// Names the colour profiles, one CMYK and two RGB, by explicit value.
/// </summary>
internal enum ColorProfile
{
    Cmyk_CoatedFOGRA39 = 0,
    Rgb_AdobeRGB1998 = 1,
    Rgb_sRGB2014 = 2
}
