using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Execution.PowerFx
{
    internal partial class PowerFxTemplateExecutionEngine
    {
        /// <summary>
        /// Summarizes the values of the aggregate-by binding over the records. Count counts the
        /// records; the other functions need a numeric, date or time aggregation type.
        /// </summary>
        private FormulaValue Aggregate(SummaryFieldModel summaryFieldElementMDO, ReadOnlyRecordTable summarizedCollectionValue, TemplateExecutionContext execution)
        {
            RecordValue[] records = summarizedCollectionValue.Rows.Where(r => r.IsValue).Select(r => r.Value).ToArray();
            Model.AggregateFunction aggregateFunction = summaryFieldElementMDO.GetAggregateFunction();
            if (aggregateFunction == Model.AggregateFunction.Count)
                return FormulaValue.New((decimal)records.Length);

            if (!TryGetAggregationItemType(summaryFieldElementMDO, summarizedCollectionValue, execution, out FormulaType aggregationItemType))
                return FormulaValue.NewBlank();

            var values = new FormulaValue[records.Length];
            for (int i = 0; i < records.Length; i++)
            {
                if (!TryExecuteBinding(summaryFieldElementMDO.GetAggregateBy(), records[i], execution, out FormulaValue value))
                    return FormulaValue.NewBlank();
                values[i] = value ?? FormulaValue.NewBlank();
            }

            TryApplyIgnoreNullValues(summaryFieldElementMDO, values, aggregationItemType, out FormulaValue[] valuesToAggregate);
            if (valuesToAggregate.Length == 0)
                return FormulaValue.NewBlank();

            FormulaValue aggregatedValue;
            switch (aggregateFunction)
            {
                case Model.AggregateFunction.First:
                    return valuesToAggregate[0];
                case Model.AggregateFunction.Last:
                    return valuesToAggregate[valuesToAggregate.Length - 1];
                case Model.AggregateFunction.Sum:
                    TryAggregateSum(summaryFieldElementMDO, aggregationItemType, valuesToAggregate, execution, out aggregatedValue);
                    return aggregatedValue;
                case Model.AggregateFunction.Average:
                    TryAggregateAverage(summaryFieldElementMDO, aggregationItemType, valuesToAggregate, execution, out aggregatedValue);
                    return aggregatedValue;
                case Model.AggregateFunction.Min:
                    TryAggregateMin(summaryFieldElementMDO, aggregationItemType, valuesToAggregate, execution, out aggregatedValue);
                    return aggregatedValue;
                case Model.AggregateFunction.Max:
                    TryAggregateMax(summaryFieldElementMDO, aggregationItemType, valuesToAggregate, execution, out aggregatedValue);
                    return aggregatedValue;
                case Model.AggregateFunction.StdDev:
                    TryAggregateStdDev(summaryFieldElementMDO, aggregationItemType, valuesToAggregate, execution, out aggregatedValue);
                    return aggregatedValue;
                default:
                    throw new InvalidValueException<Model.AggregateFunction>(aggregateFunction);
            }
        }
    }

    /// <summary>
    /// The record a binding's script is evaluated on: the binding source's value under its reserved
    /// name and fields, the variables and the data sources, as <see cref="ScriptCheckContext"/>
    /// types them.
    /// </summary>
    internal sealed class BindingCheckContext : RecordValue
    {
        private readonly FormulaValue _bindingSourceValue;
        private readonly TemplateExecutionContext _execution;

        public BindingCheckContext(FormulaValue bindingSourceValue, TemplateExecutionContext execution)
            : base(new ScriptCheckContext(bindingSourceValue.Type, execution))
        {
            _bindingSourceValue = bindingSourceValue;
            _execution = execution;
        }

        protected override bool TryGetField(FormulaType fieldType, string fieldName, out FormulaValue result)
        {
            if (fieldName == ResourceStrings2.DecodeString(1197411143))
            {
                result = _bindingSourceValue;
                return true;
            }
            if (fieldName == ResourceStrings2.DecodeString(1197411152))
            {
                result = new BindingRecordValue(_execution);
                return true;
            }
            if (fieldName == ResourceStrings2.DecodeString(1197422226))
            {
                result = DataSourcesRecordType.CreateValue(_execution);
                return true;
            }
            if (_bindingSourceValue is RecordValue record && record.Type.TryGetFieldType(fieldName, out _))
            {
                result = record.GetField(fieldName);
                return true;
            }
            result = null;
            return false;
        }
    }

    /// <summary>The record of the template's data sources, each under its name.</summary>
    internal sealed class DataSourcesRecordType : RecordType
    {
        private readonly TemplateExecutionContext _execution;

        public DataSourcesRecordType(TemplateExecutionContext execution)
        {
            _execution = execution;
        }

        private IEnumerable<RecordSourceDataSource> DataSources => _execution.GetEngine().GetScriptingEngineDataSources().OfType<RecordSourceDataSource>();

        public override IEnumerable<string> FieldNames => DataSources.Select(d => d.GetSource().GetName());

        public override bool TryGetFieldType(string name, out FormulaType type)
        {
            RecordSourceDataSource dataSource = DataSources.FirstOrDefault(d => d.GetSource().GetName() == name);
            type = dataSource?.GetValue().Type ?? FormulaType.Blank;
            return dataSource != null;
        }

        public override bool Equals(object other) => other is DataSourcesRecordType;

        public override int GetHashCode() => GetType().GetHashCode();

        public static RecordValue CreateValue(TemplateExecutionContext execution)
        {
            var type = new DataSourcesRecordType(execution);
            var record = new DataRecordValue(type);
            foreach (RecordSourceDataSource dataSource in type.DataSources)
                record[dataSource.GetSource().GetName()] = dataSource.GetValue();
            return record;
        }
    }
}

/// <summary>Compares Power Fx values by their .NET values; used to group records by key values.</summary>
internal sealed class FormulaValueComparer : IEqualityComparer<FormulaValue>
{
    private static readonly FormulaValueComparer Instance = new FormulaValueComparer();

    public static FormulaValueComparer GetInstance() => Instance;

    public bool Equals(FormulaValue x, FormulaValue y)
    {
        if (x is BlankValue || y is BlankValue || x == null || y == null)
            return (x is BlankValue || x == null) && (y is BlankValue || y == null);
        return Object.Equals(x.ToObject(), y.ToObject());
    }

    public int GetHashCode(FormulaValue value) => value is BlankValue || value == null ? 0 : value.ToObject()?.GetHashCode() ?? 0;
}
