/*
 * Describes, for Power Fx, the record type of one group made by a group repeater element: a
 * "Values" field typed as the input table, plus one field per named group-by key. The constructor
 * infers each key's type from its binding script, checked against the input table's record type,
 * and stores both the key's name and its position. Callers can map a key's position back to its
 * field name. Two instances are equal when they belong to the same group element.
 */
using System.Collections.Generic;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Execution.PowerFx;

internal class RuntimeGroupRecordType : RecordType
{
    private readonly string                                          _groupElementId;
    private readonly TableType                                       _inputRecordCollectionType;
    private readonly string[]                                        _fieldNames;
    private readonly Dictionary<int, string>                         _groupByKeyFieldIndexToNameMappings;
    private readonly Dictionary<string, FormulaType>                 _groupByKeyFieldNameToTypeMappings;

    public RuntimeGroupRecordType(
        GroupRepeaterElement groupElement,
        TableType inputRecordCollectionType,
        TemplateExecutionContext templateExecution)
    {
        // Key types come from this engine's script type inference, so any other engine type
        // throws.
        var templateExecutionEngine =
            templateExecution.GetEngine() as PowerFxTemplateExecutionEngine ??
            throw new ValueOfUnexpectedTypeException<PowerFxTemplateExecutionEngine>(templateExecution.GetEngine());

        _groupElementId            = groupElement.Id;
        // Must be set before BuildGroupKeyFields, which reads it for the record type and, through
        // TryGetFieldType, for the "Values" lookup.
        _inputRecordCollectionType = inputRecordCollectionType;

        // The out arguments refer to the fields themselves, so TryGetFieldType sees each entry as
        // soon as the loop adds it.
        BuildGroupKeyFields(
            groupElement,
            templateExecutionEngine,
            templateExecution,
            out _groupByKeyFieldIndexToNameMappings,
            out _groupByKeyFieldNameToTypeMappings);

        var valuesFieldNames = _groupByKeyFieldIndexToNameMappings.Values;

        int i = 0;
        // One slot for "Values" plus one per kept key, so two kept keys give ["Values", key, key].
        _fieldNames = new string[1 + valuesFieldNames.Count];
        _fieldNames[i++] = "Values";
        foreach (var name in valuesFieldNames)
        {
            _fieldNames[i++] = name;
        }
    }

    private void BuildGroupKeyFields(
        GroupRepeaterElement                groupElement,
        PowerFxTemplateExecutionEngine      templateExecutionEngine,
        TemplateExecutionContext            templateExecution,
        out Dictionary<int, string>         groupByKeyFieldIndexToNameMappings,
        out Dictionary<string, FormulaType> groupByKeyFieldNameToTypeMappings)
    {
        groupByKeyFieldIndexToNameMappings  = new Dictionary<int, string>(groupElement.GetDataObjects().Count);
        groupByKeyFieldNameToTypeMappings   = new Dictionary<string, FormulaType>(groupElement.GetDataObjects().Count);

        for (int groupByKeyIndex = 0; groupByKeyIndex < groupElement.GetDataObjects().Count; groupByKeyIndex++)
        {
            GroupByBindingModel groupBy = groupElement.GetDataObjects()[groupByKeyIndex];
            BindingModel? groupByValue = groupBy.Binding;
            FormulaType scriptResultType;
            if (groupByValue is not null)
            {
                // The key's type is whatever the out value holds, and the exception text is
                // dropped.
                templateExecutionEngine.TryGetBindingScriptResultType(
                    groupByValue.BindingScript,
                    _inputRecordCollectionType.ToRecord(),
                    templateExecution,
                    out scriptResultType,
                    out string? exception);
            }
            else
            {
                // A key without a binding gets the Blank type.
                scriptResultType = FormulaType.Blank;
            }

            // Blank names, "Values" and names already added are skipped, so the first key with a
            // given name wins. Skipped keys leave gaps in the index map: keys "Region", "",
            // "Region" keep only index 0.
            if (groupBy.Name is not null &&
                !string.IsNullOrWhiteSpace(groupBy.Name) &&
                !this.TryGetFieldType(groupBy.Name, out _))
            {
                groupByKeyFieldIndexToNameMappings.Add(groupByKeyIndex, groupBy.Name);
                groupByKeyFieldNameToTypeMappings.Add(groupBy.Name, scriptResultType);
            }
        }
    }

    public override string UserVisibleTypeName => "PageModel";

    public override IEnumerable<string> FieldNames => _fieldNames;

    public override bool TryGetFieldType(string fieldName, out FormulaType fieldType)
    {
        if (fieldName == "Values")
        {
            fieldType = _inputRecordCollectionType;
            return true;
        }

        if (_groupByKeyFieldNameToTypeMappings.TryGetValue(fieldName, out var type))
        {
            fieldType = type;
            return true;
        }

        fieldType = FormulaType.Blank;
        return false;
    }

    /// <summary>
    /// Returns false for a position whose key was skipped for a blank or repeated name.
    /// </summary>
    public bool TryGetGroupByKeyFieldNameByIndex(int groupByKeyIndex, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? fieldName)
    {
        return this._groupByKeyFieldIndexToNameMappings.TryGetValue(groupByKeyIndex, out fieldName);
    }

    /// <summary>
    /// Only the group element id counts here, not the input table type or key fields, which matches
    /// GetHashCode.
    /// </summary>
    public override bool Equals(object? other)
    {
        if (other is not RuntimeGroupRecordType runtimeType)
        {
            return false;
        }

        return _groupElementId == runtimeType._groupElementId;
    }

    public override int GetHashCode()
    {
        return _groupElementId.GetHashCode();
    }
}
