/*
 * Maps each OutputIntentProfile value to an embedded ICC profile stream and to a display name, and
 * parses display names back into profile values. ToFriendlyName and ColorSpaceFromFriendlyName
 * round-trip for the three supported profiles, and both throw for anything else.
 */
using System;
using System.IO;
using Cyledex.AX;
using Cyledex.AX.Framework;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Actions;

internal static class IccProfilesHelper
{
    public static Stream GetIccProfile(this OutputIntentProfile colorSpace)
    {
        var profileName = (string)null;
        switch (colorSpace)
        {
            case OutputIntentProfile.Rgb_sRGB2014:
                profileName = "RGB.sRGB2014.icc";
                break;
            case OutputIntentProfile.Rgb_AdobeRGB1998:
                profileName = "RGB.AdobeRGB1998.icc";
                break;
            case OutputIntentProfile.Cmyk_CoatedFOGRA39:
                profileName = "CMYK.CoatedFOGRA39.icc";
                break;
        }
        // Values outside the three cases leave profileName null, so this method returns null
        // instead of throwing like the other two methods.
        if (!string.IsNullOrEmpty(profileName))
        {
            // The bare file name is combined with the IccProfiles namespace marker to form the
            // resource path.
            profileName = AssemblyHelper.GetResourcePath(profileName,
                Cyledex.AX.ResourceFiles.ResourceNamespaceMarker.IccProfiles);

            return AssemblyHelper.GetResourceAsStream(profileName);
        }
        return null;
    }

    public static string ToFriendlyName(this OutputIntentProfile colorSpace)
    {
        switch (colorSpace)
        {
            case OutputIntentProfile.Rgb_sRGB2014:
                return "sRGB IEC61966-2.1";
            case OutputIntentProfile.Rgb_AdobeRGB1998:
                return "Adobe RGB 1998";
            case OutputIntentProfile.Cmyk_CoatedFOGRA39:
                return "CMYK CoatedFOGRA39";
            default:
                throw new NotImplementedException($"The ICC profile is not allowed ({colorSpace}).");
        }
    }

    public static OutputIntentProfile ColorSpaceFromFriendlyName(string friendlyName)
    {
        // Matching is case-insensitive, so "ADOBE RGB 1998" and "Adobe RGB 1998" both become
        // "adobe rgb 1998"; a null friendlyName throws here.
        switch (friendlyName.ToLowerInvariant())
        {
            case "srgb iec61966-2.1":
                return OutputIntentProfile.Rgb_sRGB2014;
            case "adobe rgb 1998":
                return OutputIntentProfile.Rgb_AdobeRGB1998;
            case "cmyk coatedfogra39":
                return OutputIntentProfile.Cmyk_CoatedFOGRA39;
        }

        throw new NotImplementedException("The ICC profile is not allowed (" + friendlyName + ").");
    }
}
