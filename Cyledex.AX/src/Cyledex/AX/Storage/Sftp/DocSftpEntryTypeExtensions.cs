namespace Cyledex.AX.Storage.Sftp
{
	/// <summary>
	/// Contains extension methods for <see cref="DocSftpEntryType"/>.
	/// </summary>
	internal static class DocSftpEntryTypeExtensions
	{
		/// <summary>
		/// Determines whether the entry type denotes directories.
		/// </summary>
		/// <param name="entryType">The entry type.</param>
		/// <returns>True if the entry type is <see cref="DocSftpEntryType.Directories"/>; otherwise false.</returns>
		public static bool IsDirectories(this DocSftpEntryType entryType)
		{
			// Equality rather than a flag test, so a combined value such as Directories | Files
			// answers false here.
			return entryType == DocSftpEntryType.Directories;
		}

		/// <summary>
		/// Determines whether the entry type denotes files.
		/// </summary>
		/// <param name="entryType">The entry type.</param>
		/// <returns>True if the entry type is <see cref="DocSftpEntryType.Files"/>; otherwise false.</returns>
		public static bool IsFiles(this DocSftpEntryType entryType)
		{
			// Exact comparison, so a value that also has Directories set does not count as files.
			return entryType == DocSftpEntryType.Files;
		}
	}
}
