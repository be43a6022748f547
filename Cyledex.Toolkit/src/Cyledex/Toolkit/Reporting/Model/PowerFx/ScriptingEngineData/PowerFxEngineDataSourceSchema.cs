/*
 * Holds the Power Fx type of a data source's root value and its option sets;
 * PowerFxScriptingEngineArtifacts collects the option sets from every such schema when it builds
 * the engine.
 */
using System.Collections.Immutable;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData
{
    internal class PowerFxEngineDataSourceSchema : ScriptingEngineDataSourceSchema
    {
        public PowerFxEngineDataSourceSchema(DataSourceSchema originDataSourceSchema, FormulaType rootFormulaType,
            ImmutableArray<OptionSet> optionSets)
            : base(originDataSourceSchema)
        {
            RootValueType = rootFormulaType;
            OptionSets = optionSets;
        }

        public FormulaType RootValueType { get; }

        public ImmutableArray<OptionSet> OptionSets { get; }
    }
}
