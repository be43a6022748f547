using System;
using System.IO;
using Cyledex.AX.Framework.ToolkitEngine;

namespace Cyledex.AX.Framework.ToolkitEngine
{
    public partial class DocEngineTypeDetectionException
    {
        internal DocEngineTypeDetectionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public partial class DocEngineTypeConflictException
    {
        internal DocEngineTypeConflictException(string message)
            : base(message)
        {
        }
    }

    internal static class DocGenerationEngineRolloutExceptionMessage
    {
        /// <summary>
        /// The sentence that tells which designer saved the template, for the rollout exceptions.
        /// </summary>
        public static string Provenance(Version modifiedProductVersion, Version minProductVersion, string revisionId) =>
            $"The template was last saved by product version {modifiedProductVersion?.ToString() ?? "(unknown)"}, " +
            $"needs at least version {minProductVersion?.ToString() ?? "(unknown)"}, revision {revisionId ?? "(unknown)"}.";
    }
}

namespace Cyledex.AX.Reporting
{
    internal static partial class TemplateEngineVersionDetector
    {
        /// <summary>
        /// Like <see cref="Detect"/>, but a package that cannot be read throws
        /// <see cref="DocEngineTypeDetectionException"/>. A stream that cannot seek is copied first.
        /// </summary>
        public static TemplateEngineVersionInfo DetectOrThrow(Stream template)
        {
            try
            {
                if (template.CanSeek)
                    return DetectSeekable(template);

                using (var copy = new MemoryStream())
                {
                    template.CopyTo(copy);
                    copy.Position = 0;
                    return DetectSeekable(copy);
                }
            }
            catch (Exception ex) when (IsMalformedInput(ex))
            {
                throw DocEngineTypeDetectionException.Unreadable(ex);
            }
        }
    }
}
