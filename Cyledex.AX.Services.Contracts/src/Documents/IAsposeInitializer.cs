using Cyledex.AX.Services.Contracts.Licensing;

namespace Cyledex.AX.Services.Contracts.Documents;

/// <summary>
/// Initializes Aspose in the main appdomain.
/// </summary>
internal interface IAsposeInitializer
{
    /// <summary>
    /// Returns the Aspose license bytes.
    /// </summary>
    byte[] GetLicenseBytes();
}
