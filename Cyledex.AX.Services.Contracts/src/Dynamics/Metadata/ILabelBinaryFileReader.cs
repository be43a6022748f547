using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Dynamics.Metadata;

/// <summary>
/// Reads AX label resource files.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface ILabelBinaryFileReader
{
    /// <summary>
    /// Returns false rather than throwing when the file cannot be read.
    /// </summary>
    bool TryRead(string filePath, string labelFileId, out LabelEntry[] entries);
}
