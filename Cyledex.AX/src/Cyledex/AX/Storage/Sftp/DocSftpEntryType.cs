using System;

namespace Cyledex.AX.Storage.Sftp
{
	/// <summary>
	/// Determines the type of SFTP entries that should be returned by <see cref="Cyledex.AX.Storage.Sftp.DocSftpClient.GetEntryNames(string, DocSftpEntryType)"/>.
	/// </summary>
	[Flags]
	public enum DocSftpEntryType
	{
		/// <summary>
		/// The type of entries should be directories.
		/// </summary>
		Directories = 1,

		/// <summary>
		/// The type of entries should be files.
		/// </summary>
		Files = 2,
    }
}
