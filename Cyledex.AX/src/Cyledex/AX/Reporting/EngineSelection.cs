/*
 * Pairs a leased source stream with the engine type chosen for it; disposing this object disposes
 * the lease.
 */
using System;
using System.IO;
using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Reporting;

internal sealed class EngineSelection(LeasedStream source, DocumentsEngineType engine) : IDisposable
{
    private readonly LeasedStream m_source = source;
    private readonly DocumentsEngineType m_engine = engine;

    public Stream Stream => m_source.GetStream();

    public DocumentsEngineType Engine => m_engine;

    public void Dispose() => m_source.Dispose();
}
