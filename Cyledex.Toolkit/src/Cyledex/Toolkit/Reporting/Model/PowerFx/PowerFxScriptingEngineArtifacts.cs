/*
 * Lazily builds the PowerFxEngine for a template whose scripting language is Power Fx, using
 * option sets gathered from every scripting schema. Resetting any data source schema discards the
 * engine, so the next PowerFxEngine read rebuilds it from the current schemas. Erroneous results
 * are created as PowerFxResult, matching the casts used elsewhere.
 */
using System.Collections.Immutable;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using Cyledex.Toolkit.PowerFx;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx
{
    internal class PowerFxScriptingEngineArtifacts : ScriptingArtifacts
    {
        private PowerFxEngine _powerFxEngine;

        public override DataValueMarshaller DataMarshaller { get; } = PowerFxSchemaConverter.GetInstance();

        public PowerFxScriptingEngineArtifacts(Template ownerTemplate) : base(ownerTemplate)
        {
        }

        public PowerFxEngine PowerFxEngine
        {
            get
            {
                EnsurePowerFxEngine();
                return _powerFxEngine ?? throw new System.Exception("Engine is not ready!");
            }
        }

        private void EnsurePowerFxEngine()
        {
            if (_powerFxEngine != null)
                return;

            // Asking for the engine on a template using another scripting language throws instead
            // of building an engine.
            if (GetTemplate().ScriptingLanguage != ScriptingLanguage.PowerFx)
            {
                throw new InvalidValueException<ScriptingLanguage>(GetTemplate().ScriptingLanguage);
            }

            // Each schema is cast to PowerFxEngineDataSourceSchema, so a schema of another kind
            // throws InvalidCastException here.
            var optionSets = ScriptingSchemas.Values.Cast<PowerFxEngineDataSourceSchema>().SelectMany(a => a.OptionSets).ToImmutableArray();
            _powerFxEngine = new PowerFxEngine(optionSets);
            // The engine field is set before this loop; each data source with a schema has its
            // Result read and cast, which throws if it is not a PowerFxResult, and the value is
            // discarded.
            foreach (var dataSource in GetTemplate().DataSources)
            {
                if (dataSource.Schema != null)
                {
                    dataSource.Result.AsPowerFx();
                } 
            }
        }

        protected override void OnResetScriptingEngineDataSourceSchema(DataSource dataSource)
        {
            // The engine is cleared before the base reset runs, so option sets from the changed
            // schema are taken up on the next rebuild.
            _powerFxEngine = null;
            base.OnResetScriptingEngineDataSourceSchema(dataSource);
        }

        public override Result CreateErroneousResult(params Diagnostic[] diagnostics)
        {
            return PowerFxResult.CreateErroneous(diagnostics);
        }
    }
}
