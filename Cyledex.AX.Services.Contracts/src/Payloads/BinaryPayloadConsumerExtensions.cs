/*
 * Helpers that wrap byte arrays or a stream in a BinaryPayload, hand it to a consumer and always
 * dispose it afterwards, even when Consume throws, so the consumer only borrows each payload.
 */
using System.Collections.Generic;
using System.IO;

using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Payloads
{
    internal static class BinaryPayloadConsumerExtensions
    {
        public static void LendEachFromBytes(
            this BinaryPayloadConsumer consumer,
            IReadOnlyList<byte[]> sources)
        {
            // Sources are lent one at a time in list order; if one Consume throws, the later
            // sources are never lent.
            foreach (var source in sources)
                consumer.Lend(BinaryPayload.FromBytes(source));
        }

        public static void LendFromStream(
            this BinaryPayloadConsumer consumer,
            Stream source)
        {
            consumer.Lend(BinaryPayload.FromStream(source));
        }

        public static void Lend(
            this BinaryPayloadConsumer consumer,
            BinaryPayload payload)
        {
            try
            {
                consumer.Consume(payload);
            }
            finally
            {
                payload.Dispose();
            }
        }
    }
}
