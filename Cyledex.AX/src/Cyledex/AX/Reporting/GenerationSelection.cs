using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Reporting;

/// <summary>
/// Output of <see cref="EngineTypeResolver.ResolveForGeneration(System.IO.Stream)"/>:
/// the <see cref="DocumentsEngineType"/> to execute under, plus the
/// <see cref="TemplateEngineVersionInfo"/> read from the same template.
/// </summary>
internal sealed record GenerationSelection(
    DocumentsEngineType Engine,
    TemplateEngineVersionInfo Template)
{
    // Designer's design-time version (modifiedProductVersion) as a string for
    // telemetry. Null when no version is present.
    public string? TemplateDesignerVersion => Template.ModifiedProductVersion?.ToString();

    // Time spent detecting the template engine, in milliseconds.
    public long TemplateDetectionDurationMs { get; init; }
}
