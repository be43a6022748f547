namespace Cyledex.AX.Framework.ToolkitEngine
{
    /// <summary>
    /// Describes the <see cref="DocEngineType">document generator</see> a template was
    /// authored for, as read from its own bytes.
    /// </summary>
    public sealed class DocEngineInfo
    {
        /// <summary>
        /// A null value means the template declares no engine; it is kept distinct from any engine
        /// value.
        /// </summary>
        private readonly DocEngineType? _engineType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocEngineInfo"/> class.
        /// </summary>
        /// <param name="engineType">
        /// The declared document generator; <c>null</c> when the template declares none.
        /// </param>
        public DocEngineInfo(DocEngineType? engineType)
        {
            _engineType = engineType;
        }

        /// <summary>
        /// Gets the declared document generator, or <c>null</c> when the template declares none.
        /// </summary>
        public DocEngineType? EngineType => _engineType;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // The fallback text keeps logs readable when no engine was declared, instead of an
            // empty string.
            return _engineType.HasValue ? _engineType.Value.ToString() : "no engine declared";
        }
    }

    /// <summary>
    /// Describes the context in which the document generator of a template is
    /// resolved: the <see cref="DocGenerationEngineRolloutPhase">rollout phase</see>
    /// that governs the run and the <see cref="DocEngineType">engine</see> for
    /// which the template was authored.
    /// </summary>
    public sealed class DocEngineRolloutContext
    {
        /// <summary>
        /// Both values are fixed at construction, so the context stays the same for the whole run.
        /// </summary>
        private readonly DocGenerationEngineRolloutPhase _rolloutPhase;
        /// <summary>
        /// Unlike DocEngineInfo, the engine here is not nullable: a context always names a concrete
        /// engine.
        /// </summary>
        private readonly DocEngineType _engineType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocEngineRolloutContext"/> class.
        /// </summary>
        /// <param name="rolloutPhase">The rollout phase in which the run takes place.</param>
        /// <param name="engineType">The engine for which the template was authored.</param>
        public DocEngineRolloutContext(DocGenerationEngineRolloutPhase rolloutPhase, DocEngineType engineType)
        {
            _rolloutPhase = rolloutPhase;
            _engineType = engineType;
        }

        /// <summary>
        /// Gets the rollout phase in which the run takes place.
        /// </summary>
        public DocGenerationEngineRolloutPhase RolloutPhase => _rolloutPhase;

        /// <summary>
        /// Gets the engine for which the template was authored.
        /// </summary>
        public DocEngineType EngineType => _engineType;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Gives output such as "TemplateBased / Legacy", phase first and engine second.
            return string.Format("{0} / {1}", RolloutPhase, EngineType);
        }
    }
}
