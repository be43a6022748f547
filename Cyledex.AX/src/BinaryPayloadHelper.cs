/*
 * Creates one BinaryPayload per source, passes the array to a consumer, and disposes each payload
 * created, whether the consumer returns or anything throws. The void overload routes through the
 * generic one, returning null, to share that cleanup.
 */
using System;
using System.Collections.Generic;
using Cyledex.IsolatedServices.Buffers;

internal static class BinaryPayloadHelper
{
    public static TResult UsePayloads<TSource, TResult>(IReadOnlyList<TSource> sources, Func<TSource, BinaryPayload> createPayload, Func<BinaryPayload[], TResult> consume)
    {
        BinaryPayload[] payloads = new BinaryPayload[sources.Count];
        try
        {
            for (int i = 0; i < payloads.Length; i++)
            {
                payloads[i] = createPayload(sources[i]);
            }

            return consume(payloads);
        }
        finally
        {
            foreach (BinaryPayload payload in payloads)
            {
                // Slots stay null after a creation failure: a throw at index 2 of 5 leaves slots 2
                // to 4 unset, so they are skipped here.
                payload?.Dispose();
            }
        }
    }

    public static void UsePayloads<TSource>(IReadOnlyList<TSource> sources, Func<TSource, BinaryPayload> createPayload, Action<BinaryPayload[]> consume)
    {
        UsePayloads<TSource, object>(sources, createPayload, payloads =>
        {
            consume(payloads);
            return null;
        });
    }
}
