/*
 * Gives callers a seekable stream for SharePoint sources. A SharePoint stream that cannot seek is
 * copied into memory, rewound and owned by the wrapper, while other streams pass through
 * untouched. Dispose frees only the in-memory copy, not the caller's stream.
 */
using System;
using System.IO;

internal sealed class DisposableSeekableStream : IDisposable
{
    private readonly MemoryStream _temp;
    private readonly Stream _seekable;

    private DisposableSeekableStream(Stream source, MemoryStream temp)
    {
        _seekable = source;
        _temp = temp;
    }

    public Stream AsStream()
    {
        return this._seekable;
    }
    
    public static DisposableSeekableStream ToSeekable(Stream source, bool isSharePointStream)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        // A non-SharePoint stream is returned as it is, even when it cannot seek.
        if (!isSharePointStream || source.CanSeek)
        {
            return new DisposableSeekableStream(source, temp: null);
        }

        var temp = new MemoryStream();
        // The whole source is read into memory, which leaves the source positioned at its end.
        source.CopyTo(temp);
        temp.Position = 0;

        return new DisposableSeekableStream(temp, temp);
    }

    public void Dispose()
    {
        _temp?.Dispose();
    }
}
