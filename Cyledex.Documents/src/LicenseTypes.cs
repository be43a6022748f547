/*
 * Maps license types to and from the short codes stored in license text and to fixed
 * four-character display labels. ParseLicenseType and ToCode use the same six code strings, so a
 * code parsed from a license can be written back unchanged.
 */
using Cyledex.Toolkit.Licensing.AX;
using System;

internal static class LicenseTypes
{
    /// <summary>
    /// The match is exact and case-sensitive, so "eval" or " Dev" fails. A null string matches no
    /// case and falls through to the exception.
    /// </summary>
    internal static LicenseType ParseLicenseType(string str)
    {
        switch (str)
        {
            case "Eval": return LicenseType.Evaluation; 
            case "Dev": return LicenseType.Development; 
            case "Prod": return LicenseType.Production; 
            case "Test": return LicenseType.Test; 
            case "Partner": return LicenseType.Partner;
            case "FreeEditionPaidSupport": return LicenseType.FreeEditionWithPaidSupport;
            // Any unrecognised code stops the license from being read rather than falling back to
            // a default type.
            default: throw new Exception($"Invalid 'LicenseType' {str} in the new license.");
        }
    }

    internal static string ToCode(this LicenseType tp)
    {
        switch (tp)
        {
            case LicenseType.Evaluation: return "Eval";
            case LicenseType.Development: return "Dev";
            case LicenseType.Production: return "Prod";
            case LicenseType.Test: return "Test";
            case LicenseType.Partner: return "Partner";
            case LicenseType.FreeEditionWithPaidSupport: return "FreeEditionPaidSupport";
            // Reached only for enum values outside the six handled here, such as an integer cast
            // to LicenseType.
            default: throw new Exception($"Invalid 'LicenseType' {tp}.");
        }
    }

    /// <summary>
    /// The labels are fixed literals and are not derived from ToCode, so the two mappings must be
    /// edited together when a type is added.
    /// </summary>
    internal static string ToDisplayName(this LicenseType tp)
    {
        switch (tp)
        {
            case LicenseType.Evaluation: return "DF41";
            case LicenseType.Development: return "C43B";
            case LicenseType.Production: return "CE7D";
            case LicenseType.Test: return "DC45";
            case LicenseType.Partner: return "D3FD";
            case LicenseType.FreeEditionWithPaidSupport: return "F2B0";
            default: throw new Exception($"Invalid 'LicenseType' {tp}.");
        }
    }
}
