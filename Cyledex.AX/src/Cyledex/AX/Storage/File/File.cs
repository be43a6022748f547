/*
 * Models a stored file record: an identifier, a name, an expiry time, optional content bytes and
 * content headers. The static factories generate a fresh GUID string as Id, derive ContentType
 * from the name's extension and leave Bytes and ContentDisposition null. CreateExisting rebuilds a
 * record from values already known. Every path goes through the private constructor, which
 * validates the name.
 */
using System;
using System.IO;

namespace Cyledex.AX.Storage.File
{
    public class File
    {
        /// <summary>
        /// Private, so all instances come from the factories. The name must contain a
        /// non-whitespace character and be at most 256 characters, so a 257-character name throws;
        /// id, bytes and both content headers are stored unchecked.
        /// </summary>
        private File(string id, string name, DateTime expirationDate, byte[] bytes, string contentType, string contentDispositon)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new Exception("File name is null or empty or whitespaces.");
            }
            if (name.Length > 256)
            {
                throw new Exception("Name can't exceed 256 characters.");
            }

            Id = id;
            Name = name;
            ExpirationDate = expirationDate;
            Bytes = bytes;
            ContentType = contentType;
            ContentDisposition = contentDispositon;
        }

        public static File CreateNew(string name)
        {
            // DateTime.MaxValue serves as the expiry for a file with no set lifetime.
            return CreateNew(name, DateTime.MaxValue);
        }

        public static File CreateNew(string name, DateTime expirationDate)
        {
            // Only ContentType is derived here; Bytes and ContentDisposition start as null and can
            // be filled later through their public setters.
            string contentType = GetBlobContentType(name);
            return new File(System.Guid.NewGuid().ToString(), name, expirationDate, null,  contentType, null);
        }

        public static File CreateNewTemporary(string name, double expirationMinutes)
        {
            // Expiry is relative to local time: 30 minutes requested at 10:00 gives 10:30, and a
            // negative value gives an expiry already in the past.
            DateTime expirationDate = DateTime.Now.AddMinutes(expirationMinutes);

            return CreateNew(name, expirationDate);
        }

        public static File CreateExisting(string id, string name, DateTime expirationDate, byte[] bytes, string contentType, string contentDisposition)
        {
            // Id and content type are taken as given, not regenerated or re-derived from the name.
            return new File(id, name, expirationDate, bytes, contentType, contentDisposition);
        }
        
        public string Id { get; private set; }
        public string Name { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public byte[] Bytes { get; set; }
        public string ContentType { get; set; }
        public string ContentDisposition { get; set; }

        //Get correct blob content type depending on blob file extension
        public static string GetBlobContentType(string blobName)
        {
            string result;

            // Matching ignores case, so "Report.PDF" gives ".pdf" and application/pdf. A name with
            // no extension gives an empty string and falls to the default.
            string ext = Path.GetExtension(blobName).ToLower();
            switch (ext)
            {
                case ".jpg":
                case ".jpeg":
                    result = "image/jpeg";
                    break;
                case ".bmp":
                    result = "image/bmp";
                    break;
                case ".css":
                    result = "text/css";
                    break;
                case ".csv":
                    result = "text/csv";
                    break;
                case ".gif":
                    result = "image/gif";
                    break;
                case ".htm":
                case ".html":
                    result = "text/html";
                    break;
                case ".js":
                    result = "application/javascript";
                    break;
                case ".txt":
                    result = "text/plain";
                    break;
                case ".png":
                    result = "image/png";
                    break;
                case ".pdf":
                    result = "application/pdf";
                    break;
                case ".xls":
                    result = "application/vnd.ms-excel";
                    break;
                case ".xlsx":
                    result = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    break;
                case ".xml":
                    result = "text/xml";
                    break;
                case ".zip":
                    result = "application/zip";
                    break;
                default:
                    result = "application/octet-stream";
                    break;
            }

            return result;
        }
    }
}
