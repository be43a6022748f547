using System;

namespace Cyledex.AX.Framework.ToolkitEngine
{
    /// <summary>
    /// The exception that is thrown when the <see cref="DocEngineType">document generator</see> a
    /// template was authored for cannot run the document on the generator the rollout phase has
    /// selected, because the two are incompatible.
    /// </summary>
    [Serializable]
    public partial class DocEngineTypeConflictException : Exception
    {
        /// <summary>
        /// Gets the <see cref="DocGenerationEngineRolloutPhase">rollout phase</see> in which the
        /// conflict was detected, or <c>null</c> when it was not determined.
        /// </summary>
        public DocGenerationEngineRolloutPhase? RolloutPhase { get; private set; }

        /// <summary>
        /// Gets the <see cref="DocEngineType">document generator</see> the rollout phase runs
        /// documents on, or <c>null</c> when it was not determined.
        /// </summary>
        public DocEngineType? RequestedEngineType { get; private set; }

        /// <summary>
        /// Gets the <see cref="DocEngineType">document generator</see> the template was
        /// authored for, or <c>null</c> when it was not determined.
        /// </summary>
        public DocEngineType? TemplateEngineType { get; private set; }

        /// <summary>
        /// Gets the modified product version stored inside the template when it was authored,
        /// or <c>null</c> when it was not determined.
        /// </summary>
        public Version TemplateModifiedProductVersion { get; private set; }

        /// <summary>
        /// Gets the minimum product version stored inside the template when it was authored,
        /// or <c>null</c> when it was not determined.
        /// </summary>
        public Version TemplateMinProductVersion { get; private set; }

        /// <summary>
        /// Gets the revision identifier stored inside the template when it was authored,
        /// or <c>null</c> when it was not determined.
        /// </summary>
        public string TemplateRevisionId { get; private set; }

        /// <summary>
        /// Creates an exception for a conflict between the rollout phase and the document
        /// generator a template is declared for.
        /// </summary>
        /// <param name="rolloutPhase">The rollout phase in which the run takes place.</param>
        /// <param name="requestedEngineType">The document generator the rollout phase runs documents on.</param>
        /// <param name="templateEngineType">The document generator the template was authored for.</param>
        /// <param name="modifiedProductVersion">The modified product version stored inside the template when it was authored.</param>
        /// <param name="minProductVersion">The minimum product version stored inside the template when it was authored.</param>
        /// <param name="revisionId">The revision identifier stored inside the template when it was authored.</param>
        public static DocEngineTypeConflictException Between(
            DocGenerationEngineRolloutPhase rolloutPhase,
            DocEngineType requestedEngineType,
            DocEngineType templateEngineType,
            Version modifiedProductVersion = null,
            Version minProductVersion = null,
            string revisionId = null)
        {
            // The properties are set on the instance as well as written into the message, so
            // callers can act on the values without parsing text.
            var ex = new DocEngineTypeConflictException(
                $"The rollout phase is {rolloutPhase}, which runs documents on the {requestedEngineType} " +
                $"document generator, but this template was authored for {templateEngineType} and " +
                $"{requestedEngineType} cannot run it. " +
                DocGenerationEngineRolloutExceptionMessage.Provenance(modifiedProductVersion, minProductVersion, revisionId))
            {
                RolloutPhase = rolloutPhase,
                RequestedEngineType = requestedEngineType,
                TemplateEngineType = templateEngineType,
                TemplateModifiedProductVersion = modifiedProductVersion,
                TemplateMinProductVersion = minProductVersion,
                TemplateRevisionId = revisionId,
            };
            // The exception is returned, not thrown, so the caller decides where the stack trace
            // starts.
            return ex;
        }
    }
}
