/*
 * Serializes a MailMessage into EML bytes through reflection. It creates the internal MailWriter
 * type from the SmtpClient assembly and calls the non-public MailMessage.Send method, which writes
 * into an in-memory stream. The output is copied into a fresh stream positioned at the start, and
 * the caller owns that stream. When the message has Bcc recipients, InsertBccHeader rewrites the
 * text to add a Bcc line before the Date header. Any null result from it leaves the serialized
 * copy unchanged.
 */
namespace Cyledex.AX.Email
{
    using System;
    using System.IO;
    using System.Net.Mail;
    using System.Linq;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Helper which exposes methods for serializing .NET's MailMessage instances in EML format.
    /// </summary>
    public static class MailHelper
    {
        /// <summary>
        /// Serializes a MailMessage into RFC822 compliant EML byte data with all current encoding headers
        /// </summary>
        /// <param name="message">MailMessage object for serialization</param>
        /// <returns>RFC822 compliant EML byte data</returns>
        public static byte[] ConvertMailMessageToEmlBytes(MailMessage message)
        {
            // The stream is disposed here, so the caller receives only an array copy of its
            // contents.
            using (MemoryStream srt = ConvertMailMessageToEml(message))
            {
                return srt.ToArray();
            }
        }

        /// <summary>
        /// Serializes a MailMessage into RFC822 compliant EML memory stream format with all current encoding headers
        /// </summary>
        /// <param name="message">MailMessage object for serialization</param>
        /// <returns>RFC822 compliant EML memory stream</returns>
        public static MemoryStream ConvertMailMessageToEml(MailMessage message)
        {
            object mailWriter = null;
            var clientAs = typeof(SmtpClient);
            var clientAsmb = clientAs.Assembly;
            var mailWritterAs = clientAsmb.GetType("System.Net.Mail.MailWriter");
            using (var mailStream = new MemoryStream())
            {
                // The constructor is looked up as non-public and takes the Stream that the writer
                // fills.
                mailWriter = mailWritterAs.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Stream) }, null).Invoke(new object[] { mailStream });
                typeof(MailMessage).GetMethod("Send", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(message, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { mailWriter, true, true }, System.Globalization.CultureInfo.InvariantCulture);
                // The output is copied into a separate stream because mailStream is disposed when
                // the using block ends, while memStream is returned.
                var memStream = new MemoryStream();
                mailStream.Seek(0, SeekOrigin.Begin);
                mailStream.CopyTo(memStream);
                memStream.Seek(0, SeekOrigin.Begin);
                mailWriter.GetType().GetMethod("Close", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mailWriter, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[0], System.Globalization.CultureInfo.InvariantCulture);

                if (message.Bcc.Count > 0)
                {
                    // The same encoding decodes and re-encodes the text, and it falls back to
                    // UTF-8 when the message has no body encoding.
                    var encoding = message.BodyEncoding ?? Encoding.UTF8;
                    var toReturn = InsertBccHeader(memStream, message.Bcc, encoding);

                    if (toReturn != null)
                    {
                        // Replacement happens only on a non-null result, and the old copy is
                        // disposed so just one stream reaches the caller.
                        memStream.Dispose();
                        memStream = toReturn;
                        memStream.Seek(0, SeekOrigin.Begin);
                    }
                }

                return memStream;
            }
        }

        private static MemoryStream InsertBccHeader(MemoryStream uninitializedQueueItem, MailAddressCollection emails, Encoding encoding)
        {
            try
            {
                // Decodes the whole message, headers and body alike, and splits it on the platform
                // newline.
                var headerLines = encoding.GetString(uninitializedQueueItem.ToArray()).Split(new string[] { Environment.NewLine }, StringSplitOptions.None).ToList();

                // An existing line starting with "BCC:", in any letter case, means no second Bcc
                // header is added.
                if (headerLines.Any(line => line.StartsWith("BCC:", StringComparison.OrdinalIgnoreCase)))
                {
                    return null;
                }

                // For the lines From, Date, Subject, insertPos is 1, so Bcc lands at index 1 and
                // Date moves to index 2. With no Date line, nothing is inserted.
                int insertPos = headerLines.FindIndex(l => l.StartsWith("Date:", StringComparison.OrdinalIgnoreCase));
                if (insertPos == -1)
                {
                    return null;
                }

                // Addresses are joined with ", " using each MailAddress's string form.
                string newBccHeader = string.Join(", ", emails);
                string strBccHeader = $"Bcc: {newBccHeader}";
                headerLines.Insert(insertPos, strBccHeader);
                string newStringContent = string.Join(Environment.NewLine, headerLines);
                return new MemoryStream(encoding.GetBytes(newStringContent));
            }
            catch
            {
                // Any exception yields null, so the caller returns the unmodified serialization.
                return null;
            }
        }
    }
}
