/*
 * Copies a file, creating the destination folder when needed; a missing source makes the call do
 * nothing.
 */
using System.IO;

	struct FileCopyHelper
	{
		internal static void CopyFile(string sourcePath, string destPath)
		{
			if (!File.Exists(sourcePath))
				return;

			string destDir = Path.GetDirectoryName(destPath);
			if (!string.IsNullOrEmpty(destDir))
				Directory.CreateDirectory(destDir);
			// File.Copy throws when overwriting a read-only target, so that flag is cleared first.
			ClearReadOnly(destPath);
			File.Copy(sourcePath, destPath, true);
		}

		internal static void ClearReadOnly(string path)
		{
			if (!File.Exists(path))
				return;

			File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
		}
	}
