namespace Cyledex.AX.Storage.Sftp
{
    /// <summary>
    /// The kind of proxy an SFTP connection goes through (the service's kinds, in the same order).
    /// </summary>
    public enum DocSftpProxyType
    {
        Http,
        Socks4,
        Socks5
    }

    public enum DocSftpProxyAuthenticationType
    {
        None,
        Basic
    }
}
