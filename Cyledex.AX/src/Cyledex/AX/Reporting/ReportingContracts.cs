using System;
using System.IO;
using Cyledex.AX.Documents;
using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// Supplied by the host: resolves the label codes a template uses into text.
    /// </summary>
    public interface ILabelProvider
    {
        string ProvideLabel(string labelCode);
    }

    /// <summary>
    /// Supplied by the host to convert a generated Word document instead of the engine.
    /// </summary>
    public interface IDocumentConverter
    {
        DocumentConversionResult ConvertDocument(Stream document, DocSaveOptions saveOptions);
    }

    /// <summary>
    /// The engine a template declares, as read from its header part.
    /// </summary>
    internal sealed record TemplateEngineVersionInfo(
        DocumentsEngineType? EngineType,
        Version ModifiedProductVersion,
        Version MinProductVersion,
        string RevisionId,
        bool IsModelDataV2)
    {
        /// <summary>
        /// Version 1 headers saved by a designer below this version are read as NextGen.
        /// </summary>
        public static readonly Version NextGenFloor = new Version(3, 0);

        /// <summary>
        /// No header was found, so no engine is declared.
        /// </summary>
        public static readonly TemplateEngineVersionInfo Unknown = new TemplateEngineVersionInfo(null, null, null, null, false);

        public static TemplateEngineVersionInfo FromHeader(Version productVersion, Version minProductVersion, bool isNextGen, string revisionId, bool isModelDataV2) =>
            new TemplateEngineVersionInfo(isNextGen ? DocumentsEngineType.NextGen : DocumentsEngineType.Legacy, productVersion, minProductVersion, revisionId, isModelDataV2);
    }

    /// <summary>
    /// Lends a caller's stream for reading and puts its position back when returned; the stream is
    /// closed on return unless leaveOpen is set.
    /// </summary>
    internal sealed class LeasedStream : IDisposable
    {
        private readonly Stream _source;
        private readonly long _position;
        private readonly bool _leaveOpen;

        private LeasedStream(Stream source, bool leaveOpen)
        {
            _source = source;
            _position = source.Position;
            _leaveOpen = leaveOpen;
        }

        public static LeasedStream WrapPreservingPosition(Stream source, bool leaveOpen) => new LeasedStream(source, leaveOpen);

        /// <summary>
        /// The stream at the position it had when lent.
        /// </summary>
        public Stream GetStream()
        {
            _source.Position = _position;
            return _source;
        }

        public void Dispose()
        {
            if (_leaveOpen)
                _source.Position = _position;
            else
                _source.Dispose();
        }
    }
}
