using System;
using System.IO;
using Cyledex.AX.Reporting;
using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Framework.ToolkitEngine
{
    /// <summary>
    /// Reads the <see cref="DocEngineType">document generator</see> a template was authored for,
    /// from the template itself, without rendering it.
    /// </summary>
    public static class DocTemplateEngineDetector
    {
        /// <summary>
        /// Reads the document generator a template was authored for, from the template itself.
        /// </summary>
        /// <param name="template">A stream that holds the template to inspect.</param>
        /// <returns>
        /// The declared document generator, or an empty result when the template declares
        /// none.
        /// </returns>
        /// <exception cref="ArgumentNullException">The template stream is <c>null</c>.</exception>
        /// <exception cref="DocEngineTypeDetectionException">The stream is not seekable.</exception>
        public static DocEngineInfo Detect(Stream template)
        {
            // Both overloads reject null up front, so the later call never sees a null stream.
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            // Reading the header moves the position, so a non-seekable stream could not be rewound
            // for later use.
            if (!template.CanSeek)
            {
                throw new DocEngineTypeDetectionException(
                    "The document stream must be seekable, so that reading the header leaves it readable.");
            }

            // Errors raised by the header reader pass through unchanged; only the engine value is
            // translated.
            var info = TemplateEngineVersionDetector.DetectOrThrow(template);
            // A null engine from the reader becomes an empty DocEngineInfo, not an exception;
            // whether that is an error is left to the caller.
            return new DocEngineInfo(ToEngineType(info.EngineType));
        }

        /// <summary>
        /// Reads the document generator a template was authored for, from the template itself.
        /// </summary>
        /// <param name="template">The bytes of the template to inspect.</param>
        /// <returns>The declared document generator, or an empty result when the template declares none.</returns>
        /// <exception cref="ArgumentNullException">The template is <c>null</c>.</exception>
        public static DocEngineInfo Detect(byte[] template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            // The stream is read-only, so inspection cannot change the caller's array; it is
            // seekable, so the stream check always passes.
            using (MemoryStream templateStream = new MemoryStream(template, false))
            {
                return Detect(templateStream);
            }
        }

        /// <summary>
        /// Translates the reader's engine enum to this toolkit's enum, keeping the two type sets
        /// apart.
        /// </summary>
        private static DocEngineType? ToEngineType(DocumentsEngineType? engineType)
        {
            if (engineType.HasValue)
            {
                switch (engineType.Value)
                {
                    case DocumentsEngineType.Legacy: return DocEngineType.Legacy;
                    case DocumentsEngineType.NextGen: return DocEngineType.NextGen;
                }
            }

            // No declaration and any engine value without a matching case both give null, so
            // unknown engines read as "none declared".
            return null;
        }
    }
}
