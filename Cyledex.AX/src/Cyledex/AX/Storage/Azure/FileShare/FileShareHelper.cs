using System;
using System.IO;
using System.IO.Compression;

using Autofac;

using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Azure;
using Cyledex.AX.Storage.Azure.Exceptions;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Storage.Azure.FileShare
{
	/// <summary>
	/// Stateless facade over the file share service: every call parses the connection string,
	/// checks licensing and the connection type, then translates storage errors into localized
	/// exceptions.
	/// </summary>
	public static class FileShareHelper
	{
		#region Private methods

		/// <summary>
		/// The Azure File Share service instance.
		/// </summary>
		private static IAzureFileShareService FileShareService
			=> Bootstrapper.GetService<IAzureFileShareService>();

		#endregion

		#region Helper methods for file share related operations

		/// <summary>
		/// Create the specified file share if it does not already exist.
		/// </summary>
		/// <param name="fileShareName">The name of the file share.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns>As a result of the operation, if the share does not exist, it is created, 
		/// and this method returns <c>true</c>; otherwise, if the share already exists, 
		/// this method returns <c>false</c>.</returns>
		public static bool CreateFileShare(string fileShareName, string storageConnectionString)
		{
			return ExecuteFileShareOperation(storageConnectionString,
				storageConnection => FileShareService.CreateFileShare(storageConnection, fileShareName),
				"CreateFileShare");
		}

		/// <summary>
		/// Check if a file share with the specified name exists in the target storage account.
		/// </summary>
		/// <param name="fileShareName">The name of the file share.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns><c>true</c> if a file share with the specified name exists in the storage account; otherwise <c>false</c>.</returns>
		/// <remarks>Requires the service SAS or account credentials to have <b>List</b> permissions assigned to it.</remarks>
		public static bool FileShareExists(string fileShareName, string storageConnectionString)
		{
			return ExecuteFileShareOperation(storageConnectionString,
				storageConnection => FileShareService.FileShareExists(storageConnection, fileShareName),
				"FileShareExists");
		}

		/// <summary>
		/// Delete the file share with the specified name if the share exists.
		/// </summary>
		/// <param name="fileShareName">The name of the file share that should be deleted.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		public static void DeleteFileShare(string fileShareName, string storageConnectionString)
		{
			ExecuteFileShareOperation(storageConnectionString, storageConnection =>
			{
				FileShareService.DeleteFileShare(storageConnection, fileShareName);
				// The share service's delete returns nothing, so a constant true satisfies the
				// generic helper; the result is ignored.
				return true;
			}, "DeleteFileShare");
		}

		#endregion

		#region Helper methods for file related operations

		/// <summary>
		/// Check if a file with the specified name exists in the specified file share.
		/// </summary>
		/// <param name="fileShareName">The name of the file share.</param>
		/// <param name="fileName">The name of the file including its full directory path.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns><c>true</c> if a file with the specified name exists in the specified location; otherwise <c>false</c>.</returns>
		/// <remarks>Requires the service SAS or account credentials to have <b>Read</b> permissions assigned to it.</remarks>
		public static bool FileExists(string fileShareName, string fileName, string storageConnectionString)
		{
			return ExecuteFileOperation(storageConnectionString,
				storageConnection => FileShareService.FileExists(storageConnection, fileShareName, fileName),
				nameof(FileExists));
		}

		/// <summary>
		/// Check if a directory with the specified name exists in the specified file share.
		/// </summary>
		/// <param name="fileShareName">The name of the file share.</param>
		/// <param name="directoryName">The name of the directory including its full path.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns><c>true</c> if the directory exists in the specified file share; otherwise <c>false</c>.</returns>
		/// <remarks>Requires the service SAS or account credentials to have <b>Read</b> permissions assigned to it.</remarks>
		public static bool DirectoryExists(string fileShareName, string directoryName, string storageConnectionString)
			=> ExecuteFileOperation(storageConnectionString,
				storageConnection => FileShareService.DirectoryExists(storageConnection, fileShareName, directoryName),
				nameof(DirectoryExists));


		/// <summary>
		/// Create a new file or replace an existing file in the specified file share.
		/// </summary>
		/// <param name="fileShareName">The name of the file share.</param>
		/// <param name="fileName">The name of the file including its full directory path.</param>
		/// <param name="fileStream">The stream containing the file data.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <param name="createMissingDirectories">The value indicating whether to auto-create missing directories of
		/// the specified <paramref name="fileName"/> in the file share. The default value is <c>true</c>.
		/// When <paramref name="createMissingDirectories"/> is set to <c>false</c> and the
		/// target path contains directories that do not exist in the file share, <see cref="System.Exception"/> is thrown.</param>
		/// <remarks>Requires the service SAS or account credentials to have <b>Write</b> permissions assigned to it.</remarks>
		public static void UploadFile(string fileShareName, string fileName, Stream fileStream,
			string storageConnectionString, bool createMissingDirectories = true)
		{
			CheckLicenseForTheConnection(storageConnectionString);

			// Read before the upload because content sniffing can move the stream position;
			// GetMimeType rewinds it before the payload reads the stream.
			string mimeType = GetMimeType(fileName, fileStream);

			// Stays null if the license or connection type check throws before the lambda runs;
			// the null-conditional dispose covers that case.
			BinaryPayload payload = null;
			try
			{
				ExecuteFileOperation(storageConnectionString, storageConnection =>
				{
					try
					{
						// The payload is built inside the operation and assigned to the captured
						// variable so the outer finally can dispose it even when the upload
						// throws.
						payload = BinaryPayload.FromStream(fileStream, AccessPattern.Sequential);
						FileShareService.UploadFile(storageConnection, fileShareName, fileName, payload, mimeType, createMissingDirectories);
					}
					catch (AzureStorageOperationException azEx) when (azEx.ErrorCode == AzureStorageErrorCode.UploadDirectoryNotFound)
					{
						throw new Exception(string.Format(Messages.AzureFileUploadMissingFolderStructureProblem, fileShareName, fileName));
					}
					return true;
				}, nameof(UploadFile));
			}
			finally
			{
				payload?.Dispose();
			}
		}

		/// <summary>
		/// Deletes the specified file if exists in the specified share.
		/// </summary>
		/// <param name="fileShareName">The name of the file share.</param>
		/// <param name="fileName">The name of the file including its full directory path that should be deleted.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns>As a result of the operation, if the file exists, it is deleted, 
		/// and this method returns <c>true</c>; otherwise, if the file does not exists, 
		/// this method returns <c>false</c>.</returns>
		public static bool DeleteFile(string fileShareName, string fileName, string storageConnectionString)
		{
			return ExecuteFileOperation(storageConnectionString, storageConnection =>
				FileShareService.DeleteFile(storageConnection, fileShareName, fileName),
				"DeleteFile");
		}

		/// <summary>
		/// Downloads the content of the specified file share file.
		/// </summary>
		/// <param name="fileShareName">The name of the file share containing the file.</param>
		/// <param name="fileName">The name of the file including its directory path that should be downloaded.</param>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns>A stream of the downloaded file.</returns>
		public static Stream DownloadFileContent(string fileShareName, string fileName, string storageConnectionString)
		{
			return ExecuteFileOperation(storageConnectionString, storageConnection =>
				{
					MemoryStream target = new MemoryStream();
					// A false result means there is no content to return, and the caller receives
					// null rather than an empty stream.
					if (!FileShareService.DownloadFileContent(storageConnection, fileShareName, fileName, new StreamSinkConsumer(target)))
						return null;
					// Rewinds after the download wrote to the stream so the caller reads from the
					// first byte; the caller owns and disposes the stream.
					target.Position = 0;
					return target;
				},
				"DownloadFileContent");
		}

		/// <summary>
		/// Returns the download URL of the file including the generated shared access signature part.
		/// </summary>
		/// <param name="fileShareName">The name of the file share containing the file.</param>
		/// <param name="fileName">The name of the file including its directory path for which the URL should be generated.</param>
		/// <param name="expiresTimeSpan">The time span on how long the download URL should be valid.</param>
		/// <remarks>
		/// The URL is valid until the SAS or the root SAS used to generate it expires.
		/// </remarks>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns>The download URL.</returns>
		public static string GetFileDownloadUrl(string fileShareName, string fileName, TimeSpan expiresTimeSpan, string storageConnectionString)
		{
			return ExecuteFileOperation(storageConnectionString, storageConnection =>
				FileShareService.GetFileDownloadUrl(storageConnection, fileShareName, fileName, expiresTimeSpan),
				"GetFileDownloadUrl");
		}

		
		#endregion

		#region Connection tests

		/// <summary>
		/// Tests the connection and operations on the storage account (optionally to the specified target file share container).
		/// </summary>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns><c>true</c> if connection is successful; otherwise <c>false</c>.</returns>
		/// <exception cref="Storage.Azure.Exceptions.AzureStorageOperationNotSupportedException">Thrown when the provided connectionString is of unsupported type.</exception>
		public static bool TestConnection(string storageConnectionString = null)
		{
			try
			{
				// A not-supported exception from the inner test is rethrown under the public name
				// TestConnection, keeping the original connection string type.
				return TestStorageAccountConnection(storageConnectionString);
			}
			catch (Exception e) when (e is AzureStorageOperationNotSupportedException ex)
			{
				throw new AzureStorageOperationNotSupportedException("TestConnection", ex.ConnectionStringType);
			}
		}
		
		#endregion

		/// <summary>
		/// Validates the licensing requirements and gets the <see cref="DocStorageAccountConnectionString"/>.
		/// </summary>
		/// <param name="storageConnectionString">The storage connection string.</param>
		/// <returns>An instance of <see cref="DocStorageAccountConnectionString"/>.</returns>
		internal static DocStorageAccountConnectionString CheckLicenseForTheConnection(string storageConnectionString)
		{
			// Every public entry point goes through this method, so an unlicensed external
			// connection fails before any storage call is made.
			DocStorageAccountConnectionString connection = new DocStorageAccountConnectionString(storageConnectionString);
			if (!connection.IsInternalStorageAccount)
			{
				// Only storage accounts outside the system need the full-edition feature; internal
				// accounts skip the license check entirely.
				const DocFullEditionFeature feature = DocFullEditionFeature.ExternalConnectionCapability;
				feature.CheckLicense();
			}

			return connection;
		}

		#region Private methods

		private static string GetMimeType(string fileName, Stream fileStream)
		{
			string result = DocMimeType.GetMimeType(fileName);

			try
			{
				// Header sniffing applies only when the extension gives the generic binary type
				// and the stream can be rewound afterwards.
				if (result.Equals("application/octet-stream") && fileStream.CanSeek)
				{
					try
					{
						// try to detect type of the file from its header contents
						DocFileType fileType = DocFileDetection.GetKnownFileType(fileStream);
						result = fileType.ToMimeType();
					}
					finally
					{
						// reset the stream position if not already at start, also when detection throws
						// ReSharper disable once PossibleNullReferenceException
						fileStream.Position = 0;
					}
				}
			}
			catch
			{
			}

			return result;
		}

		private static T ExecuteFileShareOperation<T>(string storageConnectionString,
			Func<AzureStorageConnectionDto, T> operation, string operationName)
		{
			DocStorageAccountConnectionStringType connectionStringType =
				CheckLicenseForTheConnection(storageConnectionString).ConnectionStringType;

			// Share create, check and delete need a connection type that can manage shares; other
			// types are rejected with the calling operation's name.
			if (connectionStringType.CanManageAzureFileShares())
				return ExecuteAzureStorageOperation(storageConnectionString, operation);

			throw new AzureStorageOperationNotSupportedException(operationName, connectionStringType);
		}

		private static T ExecuteFileOperation<T>(string storageConnectionString, Func<AzureStorageConnectionDto, T> operation, string operationName)
		{
			try
			{
				DocStorageAccountConnectionString connection = CheckLicenseForTheConnection(storageConnectionString);

				return ExecuteAzureStorageOperation(connection, storageConnection =>
				{
					// The type check runs inside the wrapped operation, so its exception passes
					// through the same translation path as service errors before the outer catch
					// renames it.
					if (!connection.ConnectionStringType.IsSupportedForAzureFiles())
						throw new AzureStorageOperationNotSupportedException(operationName, connection.ConnectionStringType);

					return operation(storageConnection);
				});
			}
			catch (Exception e) when (e is AzureStorageOperationNotSupportedException ex)
			{
				throw new AzureStorageOperationNotSupportedException(operationName, ex.ConnectionStringType);
			}
		}

		private static bool TestStorageAccountConnection(string storageConnectionString)
		{
			DocStorageAccountConnectionString connection = CheckLicenseForTheConnection(storageConnectionString);

			// Role-based connections are tested through their own service call and do not use the
			// throwaway share name below.
			if (connection.ConnectionStringType == DocStorageAccountConnectionStringType.RoleBasedAccess)
			{
				return ExecuteAzureStorageOperation(connection, x => FileShareService.TestRoleBasedConnection(x));
			}

			// A fresh random share name per call, as 32 lowercase hex digits with no dashes, so
			// the test touches a share that does not already exist and never collides with real
			// shares.
			string dummyShareName = Guid.NewGuid().ToString("N").ToLowerInvariant();

			return ExecuteAzureStorageOperation(connection, x =>
			{
				if (!connection.ConnectionStringType.IsSupportedForAzureFiles())
					throw new AzureStorageOperationNotSupportedException("GetShareClient", connection.ConnectionStringType);

				return FileShareService.TestConnection(x, dummyShareName);
			});
		}

		private static T ExecuteAzureStorageOperation<T>(string storageConnectionString, Func<AzureStorageConnectionDto, T> operation)
		{
			return ExecuteAzureStorageOperation(CheckLicenseForTheConnection(storageConnectionString), operation);
		}

		private static T ExecuteAzureStorageOperation<T>(DocStorageAccountConnectionString connectionString, Func<AzureStorageConnectionDto, T> operation)
		{
			try
			{
				// Converts the parsed connection into the service contract object for each call;
				// only storage operation exceptions are translated, and all others propagate
				// unchanged.
				return operation(connectionString.ToDto());
			}
			catch (AzureStorageOperationException ex)
			{
				throw ConvertStorageOperationException(ex);
			}
		}

		/// <summary>
		/// Maps known storage error codes to localized messages; codes without a mapping are
		/// returned as the original exception.
		/// </summary>
		private static Exception ConvertStorageOperationException(AzureStorageOperationException ex)
		{
			switch (ex.ErrorCode)
			{
				case AzureStorageErrorCode.ShareNotFound:
					return new Exception(Messages.AzureFileFileShareMissing);
				case AzureStorageErrorCode.ShareCannotBeCreatedOrManaged:
					return new Exception(string.Format(Messages.AzureFileFileShareNotFound, ex.CauseMessage));
				case AzureStorageErrorCode.IncompleteSasUri:
				case AzureStorageErrorCode.ConnectionFailed:
					// The cause text is attached as an inner exception only when it is non-empty,
					// so the outer message stays the generic connection failure.
					return new Exception(Messages.AzureFileConnectionFailed, string.IsNullOrEmpty(ex.CauseMessage) ? null : new Exception(ex.CauseMessage));
				case AzureStorageErrorCode.SasUriNotAllowed:
					return new AzureStorageSASUriNotAllowedException();
				default:
					// Returned unchanged so the caller's throw keeps the original error code for
					// handling further up.
					return ex;
			}
		}
		#endregion
	}
}
