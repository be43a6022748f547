namespace Cyledex.AX.Fonts
{
    using System;
    using System.IO;
    using Cyledex.AX.Framework.Extensions;

    /// <summary>
    /// A font source based on memory that can be passed to the reporting framework.
    /// </summary>
    public class DocMemoryFontSource : IDisposable
    {
        /// <summary>
        /// Set once by Dispose, so a second call to Dispose does nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocMemoryFontSource"/> class from binary font data.
        /// </summary>
        /// <param name="bytes">The binary font data.</param>
        public DocMemoryFontSource(ref byte[] bytes)
            : this(ref bytes, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocMemoryFontSource"/> class from binary font data.
        /// </summary>
        /// <param name="bytes">The binary font data.</param>
        /// <param name="name">Custom name of the font file.</param>
        public DocMemoryFontSource(ref byte[] bytes, string name)
        {
            // Null or empty font data throws. The array is stored as passed, not copied, so later
            // changes by the caller show up in Bytes.
            bytes.ThrowIfNullOrEmtpy(nameof(bytes));

            Bytes = bytes;
            Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocMemoryFontSource"/> class from binary font data.
        /// </summary>
        /// <param name="stream">The stream containing font data.</param>
        public DocMemoryFontSource(Stream stream)
            : this(stream, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocMemoryFontSource"/> class from binary font data.
        /// </summary>
        /// <param name="stream">The stream containing font data.</param>
        /// <param name="name">Custom name of the font file.</param>
        public DocMemoryFontSource(Stream stream, string name)
        {
            // The stream must report its Length, so it has to be seekable.
            stream.ThrowIfNullOrEmtpy(nameof(stream));

            // The buffer is sized to the full stream length and filled by repeated Read calls
            // starting at the beginning of the stream.
            Bytes = new byte[stream.Length];
            stream.Position = 0;
            int offset = 0;
            int read;
            while (offset < Bytes.Length && (read = stream.Read(Bytes, offset, Bytes.Length - offset)) > 0)
            {
                offset += read;
            }
            Name = name;
        }

        /// <summary>
        /// Gets the custom name of the font file.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the binary font data.
        /// </summary>
        public byte[] Bytes { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by an <see cref="DocMemoryFontSource"/> object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Dropping the references lets the font data be collected. After disposal, Bytes
                // and Name are null.
                Bytes = null;
                Name = null;
                _disposed = true;
            }
        }
        
        /// <summary>
        /// Releases the resources used.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
