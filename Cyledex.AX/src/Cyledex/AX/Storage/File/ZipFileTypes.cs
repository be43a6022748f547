using System.Collections.Generic;

namespace Cyledex.AX.Storage.File
{
    public class ZipFileEntryCollection : List<ZipFileEntry>
    {
    }

    /// <summary>
    /// The archive service's compression levels, in the same order.
    /// </summary>
    public enum ZipFileCompressionLevel
    {
        None,
        Fastest,
        Default,
        Best
    }

    /// <summary>
    /// The archive service's encryption methods, in the same order.
    /// </summary>
    public enum ZipFileEncryptionMethod
    {
        PkZip,
        AES128,
        AES256
    }
}
