/*
 * Copies each payload it receives into a new byte array, keeping the arrays in arrival order;
 * Result is the first one, or null before any arrives.
 */
using System.Collections.Generic;
using System.IO;

using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Payloads
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class BufferingConsumer : BinaryPayloadConsumer
    {
        private readonly List<byte[]> _results = new();

        public IReadOnlyList<byte[]> Results => _results;

        public byte[]? Result => _results.Count > 0 ? _results[0] : null;

        public override void Consume(BinaryPayload payload)
        {
            var length = payload.Length;
            // Lengths from 1 to int.MaxValue presize the stream (4096 gives capacity 4096); zero,
            // negative or larger lengths use a growable one.
            using var ms = length is > 0 and <= int.MaxValue
                ? new MemoryStream((int)payload.Length)
                : new MemoryStream();
            payload.WriteTo(ms);
            _results.Add(ms.ToArray());
        }
    }
}
