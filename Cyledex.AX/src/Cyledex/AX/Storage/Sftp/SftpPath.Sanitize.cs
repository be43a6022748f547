namespace Cyledex.AX.Storage.Sftp;

internal readonly partial struct SftpPath
{
    /// <summary>
    /// Turns Windows separators (as System.IO.Path gives them there) into SFTP ones.
    /// </summary>
    static string SanitizePath(string path) => path.Replace('\\', DirSeparator);
}
