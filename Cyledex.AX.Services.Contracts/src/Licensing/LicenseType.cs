namespace Cyledex.AX.Services.Contracts.Licensing;

/// <summary>
/// Same values as the public DocAxLicenseType, so one converts to the other by a cast.
/// </summary>
internal enum LicenseType
{
    Evaluation,
    Development,
    Production,
    Partner,
    FreeWithPaidSupport
}
