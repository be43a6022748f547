using System;
using System.IO;
using Microsoft.SharePoint.Client;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;
using File = Microsoft.SharePoint.Client.File;

namespace Cyledex.AX.Storage.SharePoint
{
	/// <summary>
	/// Provides performing different operations on SharePoint.
	/// </summary>
	public partial class DocSharePointProxy : IDisposable
	{
		/// <summary>
		/// Uploads the provided stream content as a file with the specified file name. If the specified file does not exist
		/// at the specified document library folder path it will be created. Otherwise it will be updated with a new version.
		/// Additionally, if the folder, defined by the document library folder path, does not exist it will be created.
		/// </summary>
		/// <param name="relativeFolderPath">
		/// Relative folder path, inside the document library, where the content should be uploaded.
		/// Examples:
		/// <br/>
		/// - WithoutSubfolder
		/// <br/>
		/// - WithSubfolder1/WithMultipleSubfolders/WithSubfolder2
		/// </param>
		/// <param name="filename">The file name that will be used for the specified content.</param>
		/// <param name="fileContent">The content to be uploaded to SharePoint as a file.</param>
		/// <param name="uploadOptions">The upload options to use.</param>
		/// <returns>Information about the file that has been created.</returns>
		public DocSharePointFile UploadFile(string relativeFolderPath, string filename, Stream fileContent,
			DocSharePointFileUploadOptions uploadOptions = null)
		{
			relativeFolderPath.ThrowIfNullOrWhiteSpace(nameof(relativeFolderPath));
			filename.ThrowIfNullOrWhiteSpace(nameof(filename));
			fileContent.ThrowIfNullOrEmtpy(nameof(fileContent));
			uploadOptions ??= new DocSharePointFileUploadOptions();

			// Setting metadata columns needs the full licence. Uploads without columns do not
			// check it.
			if (uploadOptions.Columns?.Count > 0)
			{
				DocFullEditionFeature.SharePointSaveMetadataFields.CheckLicense();
			}
				
			// Columns are checked before anything is sent, so invalid columns never leave an
			// uploaded file behind.
			uploadOptions.Columns?.ThrowErrorIfColumnsAreInvalid();

			// The client context batches requests, so queued work from another caller would be
			// sent with this upload's ExecuteQuery calls.
			if (_clientContext.HasPendingRequest)
			{
				throw new DocSharePointException(Messages.SharePointPendingRequestError);
			}
			
			Microsoft.SharePoint.Client.File uploadedFile;
			Folder destinationFolder = null;

			try
			{
				var folder = GetFolderInternal(relativeFolderPath);
				destinationFolder = folder;
			}
			catch (Exception ex)
			{
				bool throwException = true;
				if (ex is ServerUnauthorizedAccessException)
					throw new DocSharePointUnauthorizedAccessException(ex);
				if (ex is DocSharePointUnauthorizedAccessException)
					throw ex;

				if (ex is ServerException serverException)
				{
					// A FileNotFoundException from the server means the folder does not exist.
					// destinationFolder then stays null, so the folder can be created below
					// instead of failing.
					if (serverException.ServerErrorTypeName.Equals("System.IO.FileNotFoundException", StringComparison.InvariantCultureIgnoreCase))
					{
						throwException = false;
					}
				}

				if (throwException)
				{
					throw new DocSharePointException(
						string.Format(Messages.SharePointUploadFileDestinationFolderProblem, relativeFolderPath, filename, ex.Message),
						ex);
				}
			}

			// A missing folder is an error unless the options allow creating folders.
			if (destinationFolder == null && uploadOptions.CreateNonExistingFolders == false)
			{
				throw new DocSharePointException(
					string.Format(Messages.SharePointUploadFileMissingFolderStructureProblem, relativeFolderPath, filename));
			}
			
			try
			{
				if (destinationFolder == null)
				{
					destinationFolder = CreateFolder(relativeFolderPath)?.CreatedFolder.ClientSideFolder();
				}
			}
			catch (Exception ex)
			{
				if (ex is ServerUnauthorizedAccessException)
					throw new DocSharePointUnauthorizedAccessException(ex);
				if (ex is DocSharePointUnauthorizedAccessException)
					throw ex;

				// The inner exception is used when present, so the message carries the underlying
				// cause rather than the wrapper.
				var exception = ex.InnerException ?? ex;

				throw new DocSharePointException(
					string.Format(Messages.SharePointUploadFileCreateMissingFolderStructureFailed,
						relativeFolderPath, filename, exception.Message), exception);
			}

			uploadedFile = null;

			try
			{
				long uploadFileLength = fileContent.Length;

				// With a chunk size of 10 MB, content of up to 10,485,760 bytes is sent in one
				// request, and larger content is sent in 10 MB slices.
				uploadedFile = SaveFileUsingChunkedUpload(_clientContext, destinationFolder, filename,
					fileContent, uploadOptions.OverwriteIfExists, 10);
				// Chunked uploads return a File from FinishUpload without its Versions loaded, so
				// files above 10,485,760 bytes (10 * 1024 * 1024, the same 10 MB chunk size passed
				// above) are fetched again so later code can read Versions and CheckOutType.
				if (uploadFileLength > 10 * 1024 * 1024)
				{
					uploadedFile = GetFileInternal(destinationFolder.ServerRelativeUrl + "/" + filename, false, true);
				}
			}
			catch (Exception ex)
			{
				if (ex is ServerUnauthorizedAccessException)
					throw new DocSharePointUnauthorizedAccessException(ex);
				if (ex is DocSharePointUnauthorizedAccessException)
					throw ex;

				if (ex is DocSharePointPartialFileUploadException)
				{
					// something fatal happened during partial upload, try to clean up the partially uploaded file.

					try
					{
						uploadedFile = GetFileInternal(destinationFolder.ServerRelativeUrl + "/" + filename, false, true);
					}
					catch
					{
						// throw away the exception here in favor of the orignal cause
					}

					if (uploadedFile != null)
					{
						// if > 1 versions of the file exist, restore the file to the previous version
						if (uploadedFile.Versions.Count > 0)
						{
							// Versions holds only earlier versions, so its last entry is the
							// version before this upload, and that is the one restored.
							string previousVersionLabel =
								uploadedFile.Versions[uploadedFile.Versions.Count - 1].VersionLabel;
							uploadedFile.Versions.RestoreByLabel(previousVersionLabel);
							uploadedFile.CheckIn(
								string.Format(
									Messages.SharePointRestoreToPreviousVersionCheckInComment,
									previousVersionLabel), CheckinType.OverwriteCheckIn);
							_clientContext.Load(uploadedFile,
								uploadedFile1 => uploadedFile1,
								uploadedFile1 => uploadedFile1.Versions);
							try
							{
								// This failure is ignored so that the original partial upload
								// error is the one reported.
								_clientContext.ExecuteQueryWithRetry(3, 1);
							}
							catch
							{
								// throw away the exception here in favor of the orignal cause
							}
						}
						else
						{
							// cannot restore to a previous version so delete the file
							DeleteFile(uploadedFile.ServerRelativeUrl);
							uploadedFile = null;
						}
					}

					// Rethrow exception for caller to handle.
					ex = ex.InnerException;
				}

				throw new DocSharePointException(
					string.Format(Messages.SharePointUploadFileFailed, relativeFolderPath, filename,
						ex.Message), ex);
			}

			try
			{
				// Set the metadata columns, if any
				if (uploadOptions.Columns?.Count > 0)
				{
					// prepare for updating the file metadata. The file may need be checked out first.
					if (uploadedFile.CheckOutType == CheckOutType.None)
					{
						uploadedFile.CheckOut();
					}

					// set the new values for the properties (metadata)
					ListItem uploadedFileItem = uploadedFile.ListItemAllFields;
					foreach (var column in uploadOptions.Columns)
					{
						uploadedFileItem[column.InternalName] = column.GetValue();
					}

					// save the metadata properties
					uploadedFileItem.Update();

					// check in the file: overwrite the current version unless the file is checked out online,
					// in which case check it in as a major version.
					if (uploadedFile.CheckOutType != CheckOutType.Online)
						uploadedFile.CheckIn(string.Empty, CheckinType.OverwriteCheckIn);
					else
						uploadedFile.CheckIn(string.Empty, CheckinType.MajorCheckIn);

					_clientContext.ExecuteQueryWithRetry(3, 1);
				}
				else
				{
					// if the file is checked out, check it in
					if (uploadedFile.CheckOutType != CheckOutType.None)
					{
						// check in the file as a major version.
						uploadedFile.CheckIn(string.Empty, CheckinType.MajorCheckIn);
						_clientContext.ExecuteQueryWithRetry(3, 1);
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is ServerUnauthorizedAccessException)
					throw new DocSharePointUnauthorizedAccessException(ex);
				if (ex is DocSharePointUnauthorizedAccessException)
					throw ex;

				// Metadata or check in failed.
				// Remove the file to prevent having files uploaded that do not conform to the passed in content type
				if (uploadOptions.CleanUpWhenUploadFails)
				{
					// If we fail uploading metadata, attempt to delete the file (or restore to previous version)
					// in case the metadata are vital for the document, like content types etc.
					try
					{
						// We cannot delete the file if it has > 1 version. If that is the case, the file has been 
						// overwritten and not just created, and it shouldn't be deleted as it would mean destroying existing data
						// Instead, we attempt restoring the previous version of the file.
						if (uploadedFile.Versions.Count > 0)
						{
							string previousVersionLabel =
								uploadedFile.Versions[uploadedFile.Versions.Count - 1].VersionLabel;
							uploadedFile.Versions.RestoreByLabel(previousVersionLabel);
							uploadedFile.CheckIn(
								string.Format(
									Messages.SharePointRestoreToPreviousVersionCheckInComment,
									previousVersionLabel), CheckinType.OverwriteCheckIn);
							_clientContext.Load(uploadedFile, uf => uf, uf => uf.Versions);
							_clientContext.ExecuteQueryWithRetry(3, 1);
						}
						else
						{
							// cannot restore to a previous version so delete the file
							DeleteFile(uploadedFile.ServerRelativeUrl);
							uploadedFile = null;
						}
					}
					catch
					{
						// throw away the exception here in favor of the orignal cause
					}
				}
				else
				{
					// just attempt to undo the checkout and leave the file there with its properties intact
					try
					{
						uploadedFile.UndoCheckOut();
						_clientContext.ExecuteQueryWithRetry(3, 1);
					}
					catch
					{
						// throw away the exception here in favor of the orignal cause
					}
				}

				// The file is attached to the exception only if it still exists. It is null when
				// clean-up deleted it.
				throw new DocSharePointUpdateMetadataException(
					string.Format(Messages.SharePointUploadFileMetadataUpdateFailed, relativeFolderPath,
						filename, ex.Message),
					uploadedFile == null ? null : new DocSharePointFile(uploadedFile, _clientContext), ex);
			}

			return new DocSharePointFile(uploadedFile, _clientContext);
		}
		
		/// <summary>
		/// Attempts to upload the <paramref name="fileContent"/> as a file with the specified <paramref name="filename"/>.
		/// The file is uploaded at the specified <paramref name="relativeFolderPath"/>.
		/// If the file already exists at the specified <paramref name="relativeFolderPath"/> it will be updated with a new version.
		/// Additionally, if the folder, defined by the <paramref name="relativeFolderPath"/>, does not exist it will be created.
		/// </summary>
		/// <param name="relativeFolderPath">
		/// Relative folder path, inside the document library, where the content should be uploaded.
		/// Examples:
		/// <br/>
		/// - WithoutSubfolder
		/// <br/>
		/// - WithSubfolder1/WithMultipleSubfolders/WithSubfolder2
		/// </param>
		/// <param name="filename">The file name that will be used for the specified content.</param>
		/// <param name="fileContent">The content to be uploaded to SharePoint as a file.</param>
		/// <param name="uploadOptions">The upload options to use.</param>
		/// <returns>
		/// A <see cref="DocSharePointFileResult"/> instance, indicating whether the file has been uploaded successfully
		/// (use <see cref="DocSharePointFileResult.IsSuccessful"/> for the result). 
		/// The exceeption (if uploading failed) can be retrieved using <see cref="DocSharePointFileResult.Exception"/>.
		/// The uploaded file (when uploaded successfully) can be retrieved using <see cref="DocSharePointFileResult.File"/>
		/// </returns>
		public DocSharePointFileResult TryUploadFile(string relativeFolderPath, string filename, Stream fileContent,
			DocSharePointFileUploadOptions uploadOptions = null)
		{
			Exception exception = null;
			DocSharePointFileResult fileResult = new DocSharePointFileResult();
				
			try
			{
				// Every exception from UploadFile is caught and recorded in the result, so this
				// method does not throw for upload failures.
				fileResult.SetFile(UploadFile(relativeFolderPath, filename, fileContent, uploadOptions));
			}
			catch (Exception ex)
			{
				exception = ex;
				fileResult.SetException(exception);
			}

			return fileResult;
		}

		internal Microsoft.SharePoint.Client.File SaveFileUsingChunkedUpload(ClientContext ctx, Folder folder, string filename, Stream file,
			bool overWrite, int chunkSizeInMb)
		{
			// chunk upload in bytes (configurable, but under the default server setting for upload size. Originally set to 10mb (10 * 1024 * 1024))

			// Separate GUID for each file we upload
			Guid uploadId = Guid.NewGuid();
			// The URL is only the file name, resolved against the folder's Files collection.
			string destinationUrl = filename;

			Microsoft.SharePoint.Client.File uploadFile = null;
			int blockSize = chunkSizeInMb * 1024 * 1024;

			long fileSize = file.Length;

			// Determine upload method - block or chunk upload

			if (fileSize <= blockSize)
			{
				var newFile = new FileCreationInformation();
				newFile.ContentStream = file;
				newFile.Url = destinationUrl;
				newFile.Overwrite = overWrite;
				uploadFile = folder.Files.Add(newFile);
				// Versions is loaded here so the caller can restore the previous version if a
				// later step fails.
				ctx.Load(uploadFile, f => f, f => f.Versions);
				ctx.ExecuteQueryWithRetry(3, 1);
				return uploadFile;
			}

			// block upload. File is loaded into the file stream, and we read it in bytes, and use filestreams only
			using (BinaryReader br = new BinaryReader(file))
			{
				byte[] buffer = new byte[blockSize];
				byte[] lastBuffer = null;
				long fileoffset = 0;
				long totalBytesRead = 0;
				int bytesRead;
				bool first = true;
				bool last = false;
				long blockCount = 1;

				// read through the file, finshing our block when we have a blockSize amount of bytes read, or when we reach the end of the file.
				while ((bytesRead = br.Read(buffer, 0, buffer.Length)) > 0)
				{
					totalBytesRead = totalBytesRead + bytesRead;
					// The last slice is the read that brings the total to the file length. For
					// example, a 25 MB file reads 10, 10 and then 5 MB, so the third read is last.
					// Its bytes are copied into an exact-size buffer so no stale bytes from the
					// previous slice are sent.
					if (totalBytesRead == fileSize)
					{
						last = true;
						// Copy to a new buffer that has the correct size
						lastBuffer = new byte[bytesRead];
						Array.Copy(buffer, 0, lastBuffer, 0, bytesRead);
					}

					// The first slice needs an existing file to start the upload session, so an
					// empty file is added first and StartUpload then sends the first slice under
					// the same uploadId.
					if (first)
					{
						using (MemoryStream contentStream = new MemoryStream())
						{
							// add an empty file.
							var fi = new FileCreationInformation();
							fi.ContentStream = contentStream;
							fi.Url = destinationUrl;
							fi.Overwrite = overWrite;
							uploadFile = folder.Files.Add(fi);

							// start upload by uploading the first slice. 
							using (MemoryStream s = new MemoryStream(buffer))
							{
								// Start upload by uploading the first part and getting a file pointer returned to us to be used on subsequent requests
								var continueResult = uploadFile.StartUpload(uploadId, s);
								ctx.ExecuteQueryWithRetry(3, 1);
								// The server returns the byte offset to continue from, and every
								// later ContinueUpload or FinishUpload must pass it.
								fileoffset = continueResult.Value;
							}
						}

						first = false;
					}
					else
					{
						// blockCount is the number of the slice being sent, used only in the
						// partial upload message. The first slice is not wrapped in that
						// exception, so a failure there does not trigger the partial upload
						// clean-up in UploadFile.
						blockCount++;
						try
						{
							if (last)
							{
								using (MemoryStream s = new MemoryStream(lastBuffer))
								{
									// this is our last chunk of stream. End the upload and close the file.
									uploadFile = uploadFile.FinishUpload(uploadId, fileoffset, s);
									ctx.ExecuteQueryWithRetry(3, 1);
									return uploadFile;
								}
							}

							// upload part, get new file pointer and update offset
							using (MemoryStream s = new MemoryStream(buffer))
							{
								// Continue upload
								var continueResult = uploadFile.ContinueUpload(uploadId, fileoffset, s);
								ctx.ExecuteQueryWithRetry(3, 1);
								fileoffset = continueResult.Value;
							}
						}
						catch (Exception ex)
						{
							// Using an own exception which we can check for when attempting recovery afterwards
							// Unlike ServerException, this also allows us to notify consumers of the data relevant to this partial upload.
							
							throw new DocSharePointPartialFileUploadException(
								$"The file was partially uploaded (file:{filename}; sliceNumber: {blockCount}).", ex);
						}
					}
				}
			}

			return null;
		}
	}
}
