/*
 * Consumer that writes every payload it receives straight into one destination stream, in call
 * order; it never disposes the stream, so the caller keeps ownership.
 */
using System.IO;

using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Payloads
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class StreamSinkConsumer : BinaryPayloadConsumer
    {
        private readonly Stream _destination;

        public StreamSinkConsumer(Stream destination)
        {
            _destination = destination;
        }

        public override void Consume(BinaryPayload payload)
        {
            payload.WriteTo(_destination);
        }
    }
}
