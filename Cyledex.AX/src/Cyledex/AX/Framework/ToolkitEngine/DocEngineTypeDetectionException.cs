using System;

namespace Cyledex.AX.Framework.ToolkitEngine
{
    /// <summary>
    /// The exception that is thrown when the <see cref="DocEngineType">document generator</see> a
    /// template was authored for cannot be read from the template, even though the rollout phase
    /// leaves that decision to the template.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When the <see cref="DocGenerationEngineRolloutPhase"/> decides the
    /// generator from the template
    /// (<see cref="DocGenerationEngineRolloutPhase.TemplateBased"/>) and the template yields nothing, the
    /// toolkit must not guess.
    /// This exception carries the metadata the template declared, whenever it could be read, so
    /// the template can be corrected.
    /// </para>
    /// </remarks>
    [Serializable]
    public partial class DocEngineTypeDetectionException : Exception
    {
        /// <summary>
        /// Gets the modified product version stored inside the template when it was authored,
        /// or <c>null</c> when it was not readable.
        /// </summary>
        public Version TemplateModifiedProductVersion { get; private set; }

        /// <summary>
        /// Gets the minimum product version stored inside the template when it was authored,
        /// or <c>null</c> when it was not readable.
        /// </summary>
        public Version TemplateMinProductVersion { get; private set; }

        /// <summary>
        /// Gets the revision identifier stored inside the template when it was authored,
        /// or <c>null</c> when it was not readable.
        /// </summary>
        public string TemplateRevisionId { get; private set; }

        /// <summary>
        /// Creates an exception for a template that declares no document generator.
        /// </summary>
        /// <param name="modifiedProductVersion">The modified product version stored inside the template when it was authored.</param>
        /// <param name="minProductVersion">The minimum product version stored inside the template when it was authored.</param>
        /// <param name="revisionId">The revision identifier stored inside the template when it was authored.</param>
        public static DocEngineTypeDetectionException NotDeclared(
            Version modifiedProductVersion = null,
            Version minProductVersion = null,
            string revisionId = null)
        {
            // The message names TemplateBased explicitly, because this factory is meant only for
            // the phase in which the template picks the engine.
            var ex = new DocEngineTypeDetectionException(
                $"The rollout phase is {DocGenerationEngineRolloutPhase.TemplateBased}, so the template " +
                "decides which document generator to use, but this template declares none. " +
                DocGenerationEngineRolloutExceptionMessage.Provenance(modifiedProductVersion, minProductVersion, revisionId))
            {
                TemplateModifiedProductVersion = modifiedProductVersion,
                TemplateMinProductVersion = minProductVersion,
                TemplateRevisionId = revisionId,
            };
            return ex;
        }

        /// <summary>
        /// Creates an exception for a template whose document generator could not be determined
        /// because the template could not be read.
        /// </summary>
        /// <param name="innerException">The underlying exception.</param>
        public static DocEngineTypeDetectionException Unreadable(Exception innerException)
        {
            // An unreadable template carries no metadata, so only the inner exception is kept for
            // diagnosis.
            return new DocEngineTypeDetectionException(
                "The document could not be read, so the document generator it was authored for is unknown.",
                innerException);
        }
    }
}
