using Cyledex.AX.Framework;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.ResourceFiles;
using System;
using System.IO;

/// <summary>
/// Extension methods available for the <see cref="IccProfile"/> enum.
/// </summary>
internal static class IccProfileExtensions
{
    /// <summary>
    /// Gets the ICC profile for the <see cref="IccProfile"/> value.
    /// </summary>
    /// <param name="profile">The value.</param>
    /// <returns>ICC profile as stream.</returns>
    public static Stream OpenIccProfileStream(this IccProfile profile)
    {
        string resourcePath = null;
        Stream res = null;
        switch (profile)
        {
            case IccProfile.Cmyk_CoatedFOGRA39:
                resourcePath = "CMYK.CoatedFOGRA39.icc";
                break;
            case IccProfile.Rgb_AdobeRGB1998:
                resourcePath = "RGB.AdobeRGB1998.icc";
                break;
            case IccProfile.Rgb_sRGB2014:
                resourcePath = "RGB.sRGB2014.icc";
                break;
        }

        // Values without a case leave the path null, so this returns null instead of throwing. The
        // caller owns any stream returned.
        if (!string.IsNullOrEmpty(resourcePath))
        {
            resourcePath = AssemblyHelper.GetResourcePath(resourcePath, ResourceNamespaceMarker.IccProfiles);
            res = AssemblyHelper.GetResourceAsStream(resourcePath);
        }

        return res;
    }

    /// <summary>
    /// Returns the ICC Profile name for the <see cref="IccProfile"/> value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>ICC profile name.</returns>
    public static string GetIccProfileDisplayName(this IccProfile value)
    {
        // These names must match the strings ParseIccProfile accepts, so that each value
        // round-trips.
        switch (value)
        {
            case IccProfile.Cmyk_CoatedFOGRA39:
                return "CMYK CoatedFOGRA39";

            case IccProfile.Rgb_AdobeRGB1998:
                return "Adobe RGB 1998";

            case IccProfile.Rgb_sRGB2014:
                return "sRGB IEC61966-2.1";

            default:
                throw new NotImplementedException(string.Format("The ICC profile is not allowed ({0}).", value));
        }
    }

    /// <summary>
    /// Inverse of GetIccProfileDisplayName, compared case-insensitively. The value must not be
    /// null, and unknown names throw NotImplementedException.
    /// </summary>
    public static IccProfile ParseIccProfile(string value)
    {
        switch (value.ToLowerInvariant())
        {
            case "cmyk coatedfogra39":
                return IccProfile.Cmyk_CoatedFOGRA39;
            case "adobe rgb 1998":
                return IccProfile.Rgb_AdobeRGB1998;
            case "srgb iec61966-2.1":
                return IccProfile.Rgb_sRGB2014;
        }

        throw new NotImplementedException("The ICC profile is not allowed (" + value + ").");
    }
}
