using System;
using System.IO;
using System.Runtime.CompilerServices;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Framework.Extensions
{
    /// <summary>
    /// Contains extensions for working with stream.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Ensures the Stream is not null or empty.
        /// </summary>
        /// <param name="stream">The Stream.</param>
        /// <param name="parameterName">Name of the parameter that needs to be validated.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void ThrowIfNullOrEmtpy(this Stream stream, [LocalizableString("stream")] string parameterName = null, [CallerMemberName]string methodName = null)
        {
            // Length throws NotSupportedException for non-seekable streams, so those cannot be
            // checked here.
            if (stream == null || stream.Length <=0)
                throw new ArgumentNullException(parameterName, string.Format(Messages.MethodParameterNotNullOrEmpty, methodName, parameterName));
        }

        /// <summary>
        /// Gets the byte array from stream.
        /// </summary>
        /// <param name="sourceStream">The stream.</param>
        /// <returns></returns>
        public static byte[] ToByteArray(this Stream sourceStream)
        {
            // A MemoryStream returns its whole content no matter where Position is.
            if (sourceStream is MemoryStream memoryStream)
                return memoryStream.ToArray();
            
            using var ms = new MemoryStream();
            // Other streams copy only from the current Position to the end, and Position is left
            // at the end.
            sourceStream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
