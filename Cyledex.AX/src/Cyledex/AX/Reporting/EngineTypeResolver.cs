using System;
using System.Diagnostics;
using System.IO;

using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Reporting;

/// <summary>
/// Resolves <see cref="DocumentsEngineType"/> for a template byte[] or Stream,
/// driven by <see cref="DocGenerationEngineRolloutPhase"/> and the detected
/// <see cref="TemplateEngineVersionInfo"/>. Throws
/// <see cref="DocEngineTypeDetectionException"/> on missing engine declaration;
/// <see cref="DocEngineTypeConflictException"/> on a NextGen template in the Legacy phase.
/// </summary>
internal sealed class EngineTypeResolver
{
    private readonly IEngineRolloutContextProvider _rolloutContextProvider;

    public EngineTypeResolver(IEngineRolloutContextProvider rolloutContextProvider)
    {
        _rolloutContextProvider = rolloutContextProvider;
    }

    private DocEngineRolloutContext Context => _rolloutContextProvider.GetContext();

    /// <summary>
    /// Combined resolve-and-open for generation. Returns the
    /// <see cref="EngineSelection"/> that owns the wrapped source stream and
    /// the engine resolved by <see cref="ForGeneration(Stream)"/>.
    /// </summary>
    public EngineSelection OpenForGeneration(Stream source) =>
        Open(source, ForGeneration);

    /// <summary>
    /// Combined resolve-and-open for inspection. Uses the engine declared on the
    /// document when one is present and falls back to the active backend otherwise.
    /// </summary>
    public EngineSelection OpenForInspection(Stream document) =>
        Open(document, ForInspection);

    /// <summary>
    /// Resolves the engine for <b>generation</b>.
    /// </summary>
    public DocumentsEngineType ForGeneration(Stream template) =>
        ResolveForGeneration(template).Engine;

    /// <summary>
    /// Like <see cref="ForGeneration(Stream)"/> but also returns the
    /// <see cref="TemplateEngineVersionInfo"/> so the caller can forward the
    /// <c>ModifiedProductVersion</c> to the backend.
    /// </summary>
    public GenerationSelection ResolveForGeneration(Stream template)
    {
        if (template is null)
        {
            throw new ArgumentNullException(nameof(template));
        }

        // The timing covers detection and phase dispatch; if resolution throws, no duration is
        // recorded.
        return Timed(() => Resolve(template));
    }

    // Phase dispatch.
    private GenerationSelection Resolve(Stream template)
    {
        DocGenerationEngineRolloutPhase phase = Context.RolloutPhase;

        // In the NextGen phase detection never throws, so a template with no engine declaration
        // still runs on NextGen; the detected info is kept only for the designer version.
        if (phase == DocGenerationEngineRolloutPhase.NextGen)
        {
            return new GenerationSelection(DocumentsEngineType.NextGen, TemplateEngineVersionDetector.Detect(template));
        }

        // Outside the NextGen phase a template whose detection fails is rejected here, before any
        // phase-specific rule is applied.
        TemplateEngineVersionInfo info = TemplateEngineVersionDetector.DetectOrThrow(template);

        if (phase == DocGenerationEngineRolloutPhase.Legacy)
        {
            // In the Legacy phase a template that declares no engine still runs on Legacy; only an
            // explicit NextGen declaration is a conflict.
            return info.EngineType == DocumentsEngineType.NextGen
                ? throw DocEngineTypeConflictException.Between(
                    DocGenerationEngineRolloutPhase.Legacy,
                    DocEngineType.Legacy,
                    DocEngineType.NextGen,
                    info.ModifiedProductVersion,
                    info.MinProductVersion,
                    info.RevisionId)
                : new GenerationSelection(DocumentsEngineType.Legacy, info);
        }

        // Any other phase follows the template's declaration alone, so an undeclared engine is an
        // error rather than a fallback.
        return info.EngineType switch
        {
            null => throw DocEngineTypeDetectionException.NotDeclared(info.ModifiedProductVersion, info.MinProductVersion, info.RevisionId),
            DocumentsEngineType engine => new GenerationSelection(engine, info),
        };
    }

    /// <summary>
    /// Byte[] counterpart to <see cref="ResolveForGeneration(Stream)"/> for
    /// callers that already hold the template in memory.
    /// Wraps the bytes in a read-only <see cref="MemoryStream"/> and forwards
    /// into the same detection path.
    /// </summary>
    public GenerationSelection ResolveForGeneration(byte[] template)
    {
        if (template is null)
        {
            throw new ArgumentNullException(nameof(template));
        }

        return Timed(() =>
        {
            // The stream is disposed inside the timed delegate, so it is closed before the
            // duration is attached, and also when resolution throws.
            using var stream = new MemoryStream(template, writable: false);
            return Resolve(stream);
        });
    }

    private static GenerationSelection Timed(Func<GenerationSelection> resolve)
    {
        Stopwatch sw = Stopwatch.StartNew();
        GenerationSelection selection = resolve();
        sw.Stop();
        // The record is copied with the duration set, so the selection returned by Resolve is
        // never mutated.
        return selection with { TemplateDetectionDurationMs = sw.ElapsedMilliseconds };
    }

    /// <inheritdoc cref="ResolveForGeneration(byte[])"/>
    public DocumentsEngineType ForGeneration(byte[] template) =>
        ResolveForGeneration(template).Engine;

    /// <summary>
    /// Resolves the <see cref="DocumentsEngineType"/> declared on the template.
    /// Throws <see cref="DocEngineTypeDetectionException"/>
    /// when no declaration is present.
    /// </summary>
    public DocumentsEngineType FromTemplate(Stream template)
    {
        if (template is null)
        {
            throw new ArgumentNullException(nameof(template));
        }

        TemplateEngineVersionInfo info = TemplateEngineVersionDetector.DetectOrThrow(template);

        // Detection succeeding does not imply a declaration; an absent engine type still throws
        // here.
        return info.EngineType is { } engine
            ? engine
            : throw DocEngineTypeDetectionException.NotDeclared(info.ModifiedProductVersion, info.MinProductVersion, info.RevisionId);
    }

    /// <summary>
    /// Non-throwing variant of <see cref="FromTemplate"/>.
    /// </summary>
    public bool TryFromTemplate(Stream template, out DocumentsEngineType engine)
    {
        if (template is null)
        {
            throw new ArgumentNullException(nameof(template));
        }

        DocumentsEngineType? resolved = TemplateEngineVersionDetector.Detect(template).EngineType;
        // When nothing is declared the out value is the enum default, so callers must check the
        // return value before using it.
        engine = resolved ?? default;
        return resolved.HasValue;
    }

    /// <summary>
    /// Resolves the engine type for template <b>manipulation / inspection</b>
    /// from the rollout phase only, without template inspection.
    /// Phases: Legacy &rarr; Legacy, NextGen &rarr; NextGen,
    /// otherwise &rarr; <see cref="DocEngineRolloutContext.EngineType"/>.
    /// </summary>
    public DocumentsEngineType ForManipulation()
    {
        DocEngineRolloutContext context = Context;

        // Only the mixed phases consult the context's engine type; the two fixed phases ignore it.
        return context.RolloutPhase switch
        {
            DocGenerationEngineRolloutPhase.Legacy => DocumentsEngineType.Legacy,
            DocGenerationEngineRolloutPhase.NextGen => DocumentsEngineType.NextGen,
            _ => ToEngineType(context.EngineType),
        };
    }

    /// <summary>
    /// Engines this backend can run. Legacy alone in Legacy phase, NextGen alone
    /// in NextGen, Legacy+NextGen otherwise.
    /// </summary>
    public DocumentsEngineType[] ActiveEngines()
    {
        return Context.RolloutPhase switch
        {
            DocGenerationEngineRolloutPhase.Legacy => [DocumentsEngineType.Legacy],
            DocGenerationEngineRolloutPhase.NextGen => [DocumentsEngineType.NextGen],
            _ => [DocumentsEngineType.Legacy, DocumentsEngineType.NextGen],
        };
    }

    // Uses the engine declared on the document; when none is declared,
    // falls back to the active backend.
    private DocumentsEngineType ForInspection(Stream document) =>
        TryFromTemplate(document, out DocumentsEngineType engine) ? engine : ForManipulation();

    private static DocumentsEngineType ToEngineType(DocEngineType engineType) =>
        engineType == DocEngineType.NextGen ? DocumentsEngineType.NextGen : default;

    private static EngineSelection Open(Stream source, Func<Stream, DocumentsEngineType> resolve)
    {
        // The source is wrapped before resolving, so reads made by detection do not move the
        // caller's position.
        var leased = LeasedStream.WrapPreservingPosition(source, true);

        try
        {
            // On success the returned selection takes ownership of the leased stream and must
            // dispose it.
            return new EngineSelection(leased, resolve(leased.GetStream()));
        }
        catch
        {
            // On failure no selection exists to own the lease, so it is released here before
            // rethrowing.
            leased.Dispose();
            throw;
        }
    }
}
