using System;
using System.IO;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;

namespace Cyledex.IsolatedServices.Buffers
{
    /// <summary>
    /// How the receiver reads a payload.
    /// </summary>
    public enum AccessPattern
    {
        /// <summary>Read once, front to back; the content is released after the first read.</summary>
        Sequential,

        /// <summary>Read any number of times until the payload is disposed.</summary>
        RandomRead
    }

    /// <summary>
    /// Binary content lent to the other side of a domain boundary. The content is copied when the
    /// payload is made, so the source may be closed right after, and it travels by value, so the
    /// receiver reads its own copy (streams do not cross domains).
    /// </summary>
    [Serializable]
    public sealed class BinaryPayload : IDisposable
    {
        private readonly AccessPattern _accessPattern;
        private byte[] _content;

        private BinaryPayload(byte[] content, AccessPattern accessPattern)
        {
            _content = content ?? throw new ArgumentNullException(nameof(content));
            _accessPattern = accessPattern;
        }

        public static BinaryPayload FromBytes(byte[] bytes, AccessPattern accessPattern = AccessPattern.RandomRead)
        {
            return new BinaryPayload(bytes, accessPattern);
        }

        /// <summary>
        /// Copies the stream from its current position to its end.
        /// </summary>
        public static BinaryPayload FromStream(Stream source, AccessPattern accessPattern = AccessPattern.Sequential)
        {
            using (var buffer = new MemoryStream())
            {
                source.CopyTo(buffer);
                return new BinaryPayload(buffer.ToArray(), accessPattern);
            }
        }

        public long Length => Content.LongLength;

        public Stream OpenRead()
        {
            return new MemoryStream(Read(), false);
        }

        public void WriteTo(Stream destination)
        {
            byte[] content = Read();
            destination.Write(content, 0, content.Length);
        }

        public void Dispose()
        {
            _content = null;
        }

        private byte[] Content => _content ?? throw new ObjectDisposedException(nameof(BinaryPayload),
            "The payload has been disposed, or it was sequential and has already been read.");

        private byte[] Read()
        {
            byte[] content = Content;
            if (_accessPattern == AccessPattern.Sequential)
                _content = null;
            return content;
        }
    }

    /// <summary>
    /// Receives payloads from the other side of a domain boundary; lives in the domain that made it.
    /// </summary>
    public abstract class BinaryPayloadConsumer : InfiniteMarshalByRefObject
    {
        public abstract void Consume(BinaryPayload payload);
    }
}
