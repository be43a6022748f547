/// <summary>
/// Three output profiles, 0 to 2; the CMYK one is the default.
/// </summary>
internal enum OutputIntentProfile
{
    Cmyk_CoatedFOGRA39 = 0,
    Rgb_AdobeRGB1998 = 1,
    Rgb_sRGB2014 = 2,
}
