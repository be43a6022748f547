/*
 * Evaluates the bindings of report template elements with a Power Fx engine and turns the results
 * into the value each element kind needs: text, numbers, colors, byte arrays, URIs, chart
 * matrices, grouped or sorted tables, and aggregates. Most ProvideElementResult_ overrides read
 * the element's value binding through TryGetBindableElementValueBindingValue. That helper resolves
 * the binding source with TryGetBindingSourceValue, either a named data source or the execution's
 * data context stack, and then runs the binding script with TryExecuteBinding. The PowerFxEngine
 * built in the constructor is shared by every check, evaluation, format call and option set
 * lookup. Failures are recorded on the TemplateExecutionContext and mostly end in a null, blank,
 * false or empty result rather than an exception.
 */
namespace Cyledex.Toolkit.Reporting.Execution.PowerFx
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using Cyledex.Toolkit.Documents;
    using Cyledex.Toolkit.PowerFx;
    using Microsoft.PowerFx;
    using Microsoft.PowerFx.Core.Utils;
    using Microsoft.PowerFx.Types;
    using Model;
    using Model.DataObjects;
    using Model.PowerFx.ScriptingEngineData;

    /// <summary>
    /// Represents a template execution engine that uses the Power Fx scripting engine to get information about the data source.
    /// </summary>
    internal partial class PowerFxTemplateExecutionEngine : ExecutionEngine
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerFxTemplateExecutionEngine"/> class.
        /// </summary>
        /// <param name="templateMDO">Template to be executed.</param>
        /// <param name="dataSourceNameToUserProvidedValueMappings">Mappings between data source names and values for those data sources that are not already embedded in the template.</param>
        internal PowerFxTemplateExecutionEngine(ReportTemplate templateMDO, IDictionary<string, object> dataSourceNameToUserProvidedValueMappings)
            : base(templateMDO, dataSourceNameToUserProvidedValueMappings)
        {
            // Built once per instance after the base constructor has run; every later check,
            // evaluation, format call and option set lookup in this class goes through this one
            // engine.
            PowerFxEngine = CreatePowerFxEngine();
        }

        /// <inheritdoc />
        protected override string? ProvideElementResult_Barcode(BarcodeElementModel barcodeElementMDO, TemplateExecutionContext execution)
        {
            // On this path either the helper recorded an error or the source was blank; in both
            // cases no barcode text is produced.
            if (!TryGetBindableElementValueBindingValue(barcodeElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            // A blank result means there is nothing to encode, and it is not treated as an error.
            if (bindingResultValue is null or BlankValue)
                return null;

            StringValue? stringValue = null;
            // Three value shapes can become barcode text: plain text is used as is, while a single
            // GS1 element or a table of GS1 rows is validated and then encoded for the element's
            // symbology.
            switch (bindingResultValue)
            {
                case StringValue stringValue1:
                {
                    stringValue = stringValue1;
                    break;
                }
                // A lone GS1 element is wrapped into a one-row table inside GetGs1Data, so it goes
                // through the same validation as a table.
                case Gs1Element gs1Value:
                {
                    stringValue = GetGs1String(barcodeElementMDO, gs1Value, execution);

                    break;
                }
                // A table counts as GS1 data only when its row type equals the record type made by
                // FormulaRecordType.Create(); any other table falls through to the error branch.
                case TableValue gs1TableValue when FormulaRecordType.Create().Equals(gs1TableValue.Type.ToRecord()):
                {
                    stringValue = GetGs1String(barcodeElementMDO, gs1TableValue, execution);
                    break;
                }
                default:
                {
                    // Unsupported types record an error and leave stringValue null, so the method
                    // returns null.
                    execution.AddProcessingGeneralError($"Element '{barcodeElementMDO.Id}' evaluated in a value of type {bindingResultValue.Type.GetName()} which cannot be visualized as barcode. Expected value is of type {bindingResultValue.Type.GetName()}.", barcodeElementMDO);
                    break;
                }
            }

            // Null when GS1 validation failed or the value type was unsupported.
            return stringValue?.Value;
        }

        /// <summary>
        /// Builds GS1 data from one element and encodes it for the barcode type mapped from the
        /// element's symbology; returns null when GetGs1Data rejected the data, which has already
        /// recorded why.
        /// </summary>
        private StringValue? GetGs1String(BarcodeElementModel barcodeElementMDO, Gs1Element gs1ElementRecord, TemplateExecutionContext execution)
        {
            GroupedAttributeBuilder? gs1Data = GetGs1Data(barcodeElementMDO, gs1ElementRecord, execution);

            if (gs1Data == null)
                return null;

            return FormulaValue.New(gs1Data.GetGs1Encoded(BarcodeSymbologyExtensions.ToBarcodeType(barcodeElementMDO.GetBarcodeSymbology())));
        }

        /// <summary>
        /// Same as the single-element overload, but for a table in which each row must convert to a
        /// GS1 element.
        /// </summary>
        private StringValue? GetGs1String(BarcodeElementModel barcodeElementMDO, TableValue gs1ElementTable, TemplateExecutionContext execution)
        {
            GroupedAttributeBuilder? gs1Data = GetGs1Data(barcodeElementMDO, gs1ElementTable, execution);

            if (gs1Data == null)
                return null;

            return FormulaValue.New(gs1Data.GetGs1Encoded(BarcodeSymbologyExtensions.ToBarcodeType(barcodeElementMDO.GetBarcodeSymbology())));
        }

        /// <summary>
        /// Wraps the record as the only row of a table typed by FormulaRecordType.Create() and
        /// delegates to the table overload.
        /// </summary>
        private GroupedAttributeBuilder? GetGs1Data(ValueBoundElement elementMDO, Gs1Element gs1ElementRecord, TemplateExecutionContext execution)
        {
            return GetGs1Data(elementMDO, FormulaValue.NewTable(FormulaRecordType.Create(), gs1ElementRecord), execution);
        }

        /// <summary>
        /// Collects every row into one GroupedAttributeBuilder and only then validates the whole
        /// set. The first row that cannot be converted, or a failed validation, records an error
        /// and yields null, so callers never receive partially built GS1 data.
        /// </summary>
        private GroupedAttributeBuilder? GetGs1Data(ValueBoundElement elementMDO, TableValue gs1ElementTable, TemplateExecutionContext execution)
        {
            GroupedAttributeBuilder result = new();
            // Rows are added in the order the table enumerates them.
            foreach (DValue<RecordValue> item in gs1ElementTable.Rows)
            {
                // A row that is not a valid GS1 element stops the loop at once; later rows are not
                // inspected.
                if (Gs1Element.TryConvert(item.Value, out Gs1Element? gs1ElementValue) != true)
                {
                    execution.AddProcessingGeneralError($"Element '{elementMDO.Id}' is mapped to an invalid GS1 table.");
                    return null;
                }

                result.AddElement(gs1ElementValue.Key, gs1ElementValue.Value, gs1ElementValue.Ai);
            }

            // Validation runs once on the complete set rather than per row, and its message and
            // the builder's original data are both placed in the recorded error.
            if (result.Validate(out string? errMsg) != true)
            {
                execution.AddProcessingGeneralError($"Element '{elementMDO.Id}' has the GS1 data set '{result.GetOriginalData()}' which is not valid. {errMsg} Refer to the GS1 user guide to correct it.", elementMDO);
                return null;
            }

            return result;
        }

        /// <inheritdoc />
        protected override DataMatrix? ProvideElementResult_Chart(ChartModel chartElementMDO, TemplateExecutionContext execution)
        {
            // Builds a DataMatrix with one row per bound record and one column per chart series.
            // Row headers come from the category binding, column headers from the series headers,
            // and cells from each series binding evaluated against each record. Any missing
            // binding, empty header, failed evaluation or non-numeric point aborts the whole chart
            // with null.
            if (!TryGetBindableElementValueBindingValue(chartElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            // Any result that cannot be enumerated as RecordValue items is reported and ends the
            // chart.
            IEnumerable<RecordValue>? bindingResultListOfRecords = bindingResultValue as IEnumerable<RecordValue>;
            if (bindingResultListOfRecords == null)
            {
                execution.AddProcessingGeneralError($"Chart element with ID {chartElementMDO.Id} does not have a collection of items bound to it.", chartElementMDO);
                return null;
            }

            // The records are materialized once, so both passes below index the same items; for 3
            // records and 2 series the matrix is 3 by 2.
            RecordValue[] records = bindingResultListOfRecords.ToArray();
            DataMatrix dataMatrix = new DataMatrix(records.Length, chartElementMDO.GetSeries().Count);
            
            // Checked before any header or cell is set; on this path the matrix allocated above is
            // simply dropped.
            if (chartElementMDO.CategoryBinding == null)
            {
                execution.AddProcessingGeneralError($"Chart element with ID {chartElementMDO.Id} does not have a binding for its category labels.", chartElementMDO);
                return null;
            }
            
            // First pass: each record yields its category label through the category binding, and
            // the label is stored as the row header at the same index.
            for (int recordIdx = 0; recordIdx < records.Length; recordIdx++)
            {
                //extract category labels
                if(TryExecuteBinding(chartElementMDO.CategoryBinding, records[recordIdx], execution, out FormulaValue? categoryLabel) != true)
                    return null;

                // Here the binding succeeded but produced null, which cannot serve as a row label.
                if (categoryLabel == null)
                {
                    execution.AddProcessingGeneralError($"Chart element with ID {chartElementMDO.Id} has an empty binding for its category labels.", chartElementMDO);
                    return null;
                }

                dataMatrix.SetRowHeader(recordIdx, categoryLabel.ToObject());
            }

            // Second pass, one series at a time: the header comes first and then one value per
            // record, so cell (recordIdx, serieIdx) lines up with the row header set in the first
            // pass.
            for (int serieIdx = 0; serieIdx < chartElementMDO.GetSeries().Count; serieIdx++)
            {
                //extract and assign series header
                ChartColumnModel serie = chartElementMDO.GetSeries()[serieIdx];
                // Whitespace-only headers are rejected just like empty ones.
                if(string.IsNullOrWhiteSpace(serie.Header))
                {
                    execution.AddProcessingGeneralError("Chart column header cannot be empty.", chartElementMDO);
                    return null;
                }
                     
                dataMatrix.SetColumnHeader(serieIdx, serie.Header);

                if (serie.Binding == null)
                {
                    execution.AddProcessingGeneralError($"Chart element with ID {chartElementMDO.Id} has an empty binding for its series with header '{serie.Header}'.", chartElementMDO);
                    return null;
                }

                //extract series values
                for (int recordIdx = 0; recordIdx < records.Length; recordIdx++)
                {
                    // Each point is evaluated against the record of its row; a failure aborts the
                    // whole chart rather than leaving a gap.
                    if(TryExecuteBinding(serie.Binding, records[recordIdx], execution, out FormulaValue? dataPoint) != true)
                        return null;

                    double dataPoint2;
                    // Decimal values are cast to double, which can round very precise decimals,
                    // and number values are taken as is; anything else, a blank included, aborts
                    // with an error.
                    if (dataPoint is DecimalValue decimalValue)
                        dataPoint2 = (double)decimalValue.Value;
                    else if (dataPoint is NumberValue numberValue)
                        dataPoint2 = numberValue.Value;
                    else
                    {
                        execution.AddProcessingGeneralError($"Chart element with ID {chartElementMDO.Id} has an invalid value for one of its datapoints for its series with header '{serie.Header}'. Expected value to be of type decimal or double. Unable to convert '{dataPoint}' to decimal.", chartElementMDO);
                        return null;
                    }
                        
                    dataMatrix.SetValue(recordIdx, serieIdx, dataPoint2);
                }
            }
            
            return dataMatrix;
        }
        
        /// <inheritdoc />
        protected override object? ProvideElementResult_Context(ContextElementModel contextElementMDO, TemplateExecutionContext execution)
        {
            // Returns the raw Power Fx value without conversion, or null when the binding failed.
            if (!TryGetBindableElementValueBindingValue(contextElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            return bindingResultValue;
        }

        /// <summary>
        /// Gathers the option sets declared by each scripting data source schema, so expressions
        /// can refer to them. Null schemas are skipped, and Cast throws InvalidCastException if any
        /// remaining schema is not a PowerFxEngineDataSourceSchema.
        /// </summary>
        private PowerFxEngine CreatePowerFxEngine()
        {
            return new(GetScriptingEngineDataSources()
                .Select(k => k.GetSchema())
                .Where(k => k != null)
                .Cast<PowerFxEngineDataSourceSchema>()
                .SelectMany(k => (IEnumerable<OptionSet>)k.OptionSets)
                .ToImmutableArray());
        }

        /// <summary>
        /// Assigned only in the constructor and never replaced, so all bindings of this instance
        /// are checked and evaluated by the same engine and option sets.
        /// </summary>
        public PowerFxEngine PowerFxEngine { get; }

        /// <inheritdoc />
        protected override ScriptingEngineDataSourceSchema? GetScriptingEngineDataSourceSchema(DataSourceBase dataSourceSchema)
        {
            // Conversion is delegated to PowerFxSchemaConverter.GetInstance(), and its result,
            // null included, is returned as is.
            return PowerFxSchemaConverter.GetInstance().ToPowerFxSchema(dataSourceSchema);
        }

        /// <inheritdoc />
        private protected override IReadOnlyCollection<DocumentObjectPropertyOverrideValue> ProcessElementDocumentObjectPropertyOverrides(ICollection<DocumentObjectPropertyOverride2>? documentObjectPropertyOverrideMDOs, TemplateExecutionContext execution)
        {
            // Null and empty inputs both return an empty array, so callers never receive null.
            if (documentObjectPropertyOverrideMDOs == null || documentObjectPropertyOverrideMDOs.Count == 0)
                return Array.Empty<DocumentObjectPropertyOverrideValue>();

            List<DocumentObjectPropertyOverrideValue> result = new();
            // Each override is handled on its own: a problem with one is recorded and skipped with
            // continue, and the rest are still processed.
            foreach (DocumentObjectPropertyOverride2 documentObjectPropertyOverrideMDO in documentObjectPropertyOverrideMDOs)
            {
                BindingModel? binding = documentObjectPropertyOverrideMDO.Binding;
                if (binding == null)
                {
                    execution.AddProcessingGeneralError("Document object property override is missing a binding.", documentObjectPropertyOverrideMDO);
                    continue;
                }

                IDocumentObjectProperty? propertyDescriptor = documentObjectPropertyOverrideMDO.TargetProperty;
                if (propertyDescriptor == null)
                {
                    execution.AddProcessingGeneralError("Document object property override is missing a property descriptor.", documentObjectPropertyOverrideMDO);
                    continue;
                }

                // The script runs only when the source resolved. If either helper fails, the
                // override is dropped without a further error here; the helpers record their own
                // errors where they have any.
                if (TryGetBindingSourceValue(binding.BindingSource, execution, out FormulaValue? bindingSourceValue) &&
                    TryExecuteBinding(binding, bindingSourceValue, execution, out FormulaValue? bindingResultValue))
                {
                    // A blank result adds no entry for this override.
                    if (bindingResultValue is BlankValue)
                        continue;

                    // The entry is added even when validation recorded a type mismatch, in which
                    // case its value is null.
                    ProcessElementDocumentObjectPropertyOverrides_ValidateAndConvertPropertyOverrideValue(
                        documentObjectPropertyOverrideMDO, bindingResultValue, execution,
                        out object? propertyOverrideNetValue);
                    result.Add(new DocumentObjectPropertyOverrideValue(documentObjectPropertyOverrideMDO, propertyOverrideNetValue));
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a Power Fx value onto the CLR type the target property expects: Integer gives int,
        /// Decimal gives double, Boolean gives bool and Color gives Color. A type mismatch records
        /// an error and sets the out value to null. A missing descriptor or an unhandled property
        /// type throws instead; the caller has already skipped overrides without a descriptor.
        /// </summary>
        private void ProcessElementDocumentObjectPropertyOverrides_ValidateAndConvertPropertyOverrideValue(
            DocumentObjectPropertyOverride2 documentObjectPropertyOverrideMDO,
            FormulaValue propertyOverridePowerFxValue,
            TemplateExecutionContext execution,
            out object? propertyOverrideNetValue)
        {
            if (documentObjectPropertyOverrideMDO.TargetProperty == null)
                throw new Exception("Property descriptor is missing.");

            switch (documentObjectPropertyOverrideMDO.TargetProperty.PropertyType)
            {
                case DocumentObjectPropertyType.Integer:
                    // Only a DecimalValue passes this check; a number, text or blank value is
                    // reported as a type mismatch.
                    if (propertyOverridePowerFxValue is not DecimalValue)
                    {
                        execution.AddProcessingGeneralError($"Value for the property override is of type {propertyOverridePowerFxValue.Type.GetName()}, but expected is a value of type {FormulaType.Decimal.GetName()}.", documentObjectPropertyOverrideMDO);
                        propertyOverrideNetValue = null;
                        return;
                    }

                    // The cast truncates toward zero, so 3.9 becomes 3 and -3.9 becomes -3; a
                    // decimal outside the int range makes the explicit conversion throw
                    // OverflowException.
                    int integerValue = propertyOverridePowerFxValue switch
                    {
                        DecimalValue decimalValue => (int)decimalValue.Value,
                        NumberValue numberValue => (int)numberValue.Value,
                        _ => throw new Exception($"Unable to convert value of type {propertyOverridePowerFxValue.Type.GetName()}.")
                    };

                    propertyOverrideNetValue = integerValue;
                    return;
                    
                case DocumentObjectPropertyType.Decimal:
                    if (propertyOverridePowerFxValue is not DecimalValue)
                    {
                        execution.AddProcessingGeneralError($"Value for the property override is of type {propertyOverridePowerFxValue.Type.GetName()}, but expected is a value of type {FormulaType.Decimal.GetName()}.", documentObjectPropertyOverrideMDO);
                        propertyOverrideNetValue = null;
                        return;
                    }

                    // Decimal properties are delivered as double, so the decimal value is
                    // converted here.
                    double doubleValue = propertyOverridePowerFxValue switch
                    {
                        DecimalValue decimalValue => (double)decimalValue.Value,
                        NumberValue numberValue => numberValue.Value,
                        _ => throw new Exception($"Unable to convert value of type {propertyOverridePowerFxValue.Type.GetName()}.")
                    };

                    propertyOverrideNetValue = doubleValue;
                    return;
                    
                case DocumentObjectPropertyType.Boolean:
                    if (propertyOverridePowerFxValue is not BooleanValue booleanValue)
                    {
                        execution.AddProcessingGeneralError($"Value for the property override is of type {propertyOverridePowerFxValue.Type.GetName()}, but expected is a value of type {FormulaType.Boolean.GetName()}.", documentObjectPropertyOverrideMDO);
                        propertyOverrideNetValue = null;
                        return;
                    }

                    propertyOverrideNetValue = booleanValue.Value;
                    return;
                
                case DocumentObjectPropertyType.Color:
                    // Accepted values are a ColorValue, or an option set value whose option set is
                    // named PowerFxEngine.WellKnownNames.WebColor; values from other option sets
                    // are rejected even if their labels are color names.
                    if (!(propertyOverridePowerFxValue is ColorValue ||
                          (propertyOverridePowerFxValue is OptionSetValue { Type: { } optionSetType } && optionSetType.OptionSetName.Value == PowerFxEngine.WellKnownNames.WebColor)))
                    {
                        execution.AddProcessingGeneralError($"Value for the property override is of type {propertyOverridePowerFxValue.Type.GetName()}, but expected is a value of type {FormulaType.Color.GetName()}.", documentObjectPropertyOverrideMDO);
                        propertyOverrideNetValue = null;
                        return;
                    }

                    // A ColorValue goes through its ARGB integer, reinterpreted as uint, while a
                    // WebColor option is resolved by its display name in
                    // GetColorFromColorOptionSet.
                    Color colorValue = propertyOverridePowerFxValue switch
                    {
                        ColorValue colorValue1 => Color.FromArgb((uint)colorValue1.Value.ToArgb()),
                        OptionSetValue optionSetValue when optionSetValue.Type is { } t && t.OptionSetName.Value == PowerFxEngine.WellKnownNames.WebColor => GetColorFromColorOptionSet(optionSetValue),
                        _ => throw new Exception($"Unable to convert value of type {propertyOverridePowerFxValue.Type.GetName()}.")
                    };

                    propertyOverrideNetValue = colorValue;
                    return;
                
                default:
                    // Property types other than the four handled above throw, because no
                    // conversion is defined for them.
                    throw new Exception($"The binding result value cannot be applied to the {nameof(DocumentObjectPropertyType)}.{documentObjectPropertyOverrideMDO.TargetProperty.PropertyType.ToString()} document object property.");
            }
        }

        /// <summary>
        /// Resolves a WebColor option by looking up its display name as a named Color; names that
        /// do not match fall back to black, except for the one special case below.
        /// </summary>
        private Color GetColorFromColorOptionSet(OptionSetValue optionSetValue)
        {
            var colorNameFromColorOptionSet = optionSetValue.DisplayName;

            bool isNamedColor = Color.TryGetFromName(colorNameFromColorOptionSet, out Color staticColorPropertyValue);

            if (isNamedColor)
                return staticColorPropertyValue;
            
            if (colorNameFromColorOptionSet == "Gray")//there's special casing due to incompatibilities between System.Drawing.Color and ColorOptionSet https://learn.microsoft.com/en-us/dotnet/api/microsoft.powerfx.types.coloroptionset
                return Colors.DimGray;
           
            // Any other unmatched name becomes black without an error, so an unknown color name
            // raises no warning.
            return Colors.Black;
        }

        /// <summary>
        /// Shared entry point for element value bindings: it fetches the element's value binding,
        /// resolves its source and runs its script. Every failure sets the out value to a blank
        /// value and returns false, so false always comes with a blank out value.
        /// </summary>
        private bool TryGetBindableElementValueBindingValue(ValueBoundElement bindableElementMDO, TemplateExecutionContext execution, out FormulaValue? bindingResultValue)
        {
            BindingModel? valueBinding = bindableElementMDO.GetValueBinding();

            if (valueBinding == null)
            {
                execution.AddProcessingGeneralError("Missing element binding.", bindableElementMDO);
                bindingResultValue = FormulaValue.NewBlank();
                return false;
            }
            
            // If the source cannot be resolved, TryExecuteBinding is never called; either failure
            // replaces the out value with a blank.
            if (!TryGetBindingSourceValue(valueBinding.BindingSource, execution, out FormulaValue? bindingSourceValue) ||
                !TryExecuteBinding(valueBinding, bindingSourceValue, execution, out bindingResultValue))
            {
                bindingResultValue = FormulaValue.NewBlank();
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Runs a binding's script against a source value. A null, blank or error source returns
        /// false without recording anything. With no script, or only whitespace, the source value
        /// itself is the result. Otherwise the script is type-checked and then evaluated; a check
        /// error, an ErrorValue result or a thrown exception is recorded with its first message and
        /// turned into a blank result with false.
        /// </summary>
        internal bool TryExecuteBinding(BindingModel bindingMDO, FormulaValue? bindingSourceValue, TemplateExecutionContext execution, out FormulaValue? bindingResultValue)
        {
            if (bindingSourceValue == null || bindingSourceValue is BlankValue or ErrorValue)
            {
                bindingResultValue = FormulaValue.NewBlank();
                return false;
            }

            // A script must pass CheckExpression against the source value's type before it is
            // evaluated, so type errors are reported without running it.
            if (bindingMDO.BindingScript != null && !string.IsNullOrWhiteSpace(bindingMDO.BindingScript))
            {
                BindingCheckContext checkContext = new(bindingSourceValue, execution);
                // The same BindingCheckContext is used for the check and for the evaluation below,
                // so both see the same source value.
                CheckResult checkResult = PowerFxEngine.CheckExpression(bindingMDO.BindingScript, checkContext.Type);
                if (!checkResult.IsSuccess)
                {
                    // Only the first error message is reported; FirstOrDefault together with ??
                    // gives an empty string when the error list is empty.
                    string errMsg = checkResult.Errors.FirstOrDefault()?.Message ?? string.Empty;
                    execution.AddProcessingGeneralError($"Error interpreting expression '{bindingMDO.BindingScript}' for binding source '{bindingMDO.BindingSource}'. Error: {errMsg}.");
                    bindingResultValue = FormulaValue.NewBlank();
                    return false;
                }

                try
                {
                    bindingResultValue = PowerFxEngine.EvaluateExpression(bindingMDO.BindingScript, checkContext);
                
                    // Evaluation can complete and still return an ErrorValue for a runtime error
                    // inside the formula; it is reported the same way as a check failure.
                    if (bindingResultValue is ErrorValue errorValue)
                    {
                        string errMsg = errorValue.Errors.FirstOrDefault()?.Message ?? string.Empty;
                        execution.AddProcessingGeneralError($"Error interpreting expression '{bindingMDO.BindingScript}' for binding source '{bindingMDO.BindingSource}'. Error: {errMsg}.");
                        bindingResultValue = FormulaValue.NewBlank();
                        return false;
                    }

                    return true;
                }
                catch (AggregateException ae)
                {
                    // AggregateException wraps the real cause, so the message of the first inner
                    // exception is reported instead of the generic outer message.
                    string errMsg = ae.InnerExceptions.FirstOrDefault()?.Message ?? string.Empty;
                    execution.AddProcessingGeneralError($"Error interpreting expression '{bindingMDO.BindingScript}' for binding source '{bindingMDO.BindingSource}'. Error: {errMsg}.");
                    bindingResultValue = FormulaValue.NewBlank();
                    return false;
                }
                catch (Exception e)
                {
                    // Any other exception is also recorded rather than rethrown, so a failing
                    // expression does not propagate out of this method.
                    string errMsg = e.Message;
                    execution.AddProcessingGeneralError($"Error interpreting expression '{bindingMDO.BindingScript}' for binding source '{bindingMDO.BindingSource}'. Error: {errMsg}.");
                    bindingResultValue = FormulaValue.NewBlank();
                    return false;
                }
            }

            // With no script, the binding returns its source value unchanged.
            bindingResultValue = bindingSourceValue;
            return true;
        }

        /// <summary>
        /// Turns a binding source description into a Power Fx value. A named data source gives its
        /// record source value, a data context source gives the value from the execution stack, and
        /// a null source is recorded as an error. Unknown source types, and unexpected data source
        /// or stack value types, throw.
        /// </summary>
        private bool TryGetBindingSourceValue(IBindingSource bindingSourceMDL, TemplateExecutionContext execution, out FormulaValue? value)
        {
            object? bindingSourceValue;

            switch (bindingSourceMDL)
            {
                case DataSourceBindingSource dataSourceBindingSourceMDL:
                {
                    // Lookup is by the data source name stored in the binding; a missing name is
                    // recorded as an error, not thrown.
                    if (!GetScriptingEngineDataSources().TryGetByName(dataSourceBindingSourceMDL.DataSourceName, out DataSourceDefinition? dataSource))
                    {
                        execution.AddProcessingGeneralError($"Evaluation of expression result failed. Unable to find data source with name '{dataSourceBindingSourceMDL.DataSourceName}'.");
                        value = FormulaValue.NewBlank();
                        return false;
                    }

                    // Only record source data sources can feed bindings here; any other kind of
                    // data source throws.
                    if (dataSource is not RecordSourceDataSource recordSourceDataSource)
                        throw new Exception($"Unexpected data source type. Actual {dataSource.GetType()}.");
                    
                    value = recordSourceDataSource.GetValue();
                    return true;
                }
                case DataContextBindingSource:
                {
                    // A stack with fewer than two frames is treated as having no data context;
                    // otherwise the frame returned by Peek(0) supplies the current value.
                    if (execution.Stack.Count < 2)
                    {
                        execution.AddProcessingGeneralError("Unable to execute binding. Missing data context for resolving elements.");
                        value = FormulaValue.NewBlank();
                        return false;
                    }

                    bindingSourceValue = execution.Stack.Peek(0).ExecutionContextObject;
                    if (bindingSourceValue == null)
                    {
                        execution.AddProcessingGeneralError("Unable to execute binding. Current data context is empty.");
                        value = FormulaValue.NewBlank();
                        return false;
                    }

                    // A DValue wrapper on the stack is unwrapped to its record; if it held no
                    // record, the ??= below turns the resulting null into a blank value.
                    if (bindingSourceValue is DValue<RecordValue> d)
                    {
                        bindingSourceValue = d.Value;
                    }

                    bindingSourceValue ??= FormulaValue.NewBlank();

                    // A stack value that is not a FormulaValue throws, since nothing else can be
                    // passed on as a binding source.
                    if (bindingSourceValue is not FormulaValue rv)
                    {
                        throw new Exception($"Unexpected value of type {bindingSourceValue.GetType()} found on the data context stack. Expected a value of type {nameof(FormulaValue)}.");
                    }

                    value = rv;
                    return true;
                }
                case null:
                {
                    execution.AddProcessingGeneralError("Unable to evaluate binding expression result due to missing binding source.");
                    value = FormulaValue.NewBlank();
                    return false;
                }
                default:
                    throw new Exception($"Unexpected binding source type. Actual: {bindingSourceMDL.GetType()}.");
            }
        }
                
        /// <summary>
        /// Computes the type a binding script would produce for a given source type without
        /// evaluating it. On success errorMessage is null. On a failed check it holds the first
        /// checker message and the result type is Blank.
        /// </summary>
        internal bool TryGetBindingScriptResultType(string script, FormulaType bindingSourceType, TemplateExecutionContext execution, out FormulaType bindingResultType, [NotNullWhen(returnValue: false)] out string? errorMessage)
        {
            if (bindingSourceType is not BlankType) //if binding sourceType is blank, the entire evaluation is lost, which is often unnecessary when only result type is required
            {
                // With an empty or whitespace script the result type equals the source type,
                // matching the pass-through case of TryExecuteBinding.
                if (script != null && !string.IsNullOrWhiteSpace(script))
                {
                    // Only the source type is passed to this check context, whereas
                    // TryExecuteBinding builds its context from an actual value.
                    ScriptCheckContext checkContext = new(bindingSourceType, execution);
                    CheckResult checkResult = PowerFxEngine.CheckExpression(script, checkContext);
                    if (!checkResult.IsSuccess)
                    {
                        errorMessage = checkResult.Errors.FirstOrDefault()?.Message ?? string.Empty;
                        bindingResultType = FormulaType.Blank;
                        return false;
                    }

                    errorMessage = null;
                    bindingResultType = checkResult.ReturnType;
                    return true;
                }

                errorMessage = null;
                bindingResultType = bindingSourceType;
                return true;
            }
            else
            {
                // A blank source type reports success with a Blank result type, and the script is
                // not checked on this path.
                errorMessage = null;
                bindingResultType = FormulaType.Blank;
                return true;
            }
        }
        
        /// <summary>
        /// Sorts repeater rows with RecordSortComparer only when the element has sort descriptors;
        /// otherwise the same table instance is returned. The rows are copied into a new array and
        /// wrapped in a new DataTableValue of the same type, so the input table is not reordered in
        /// place. Array.Sort is not stable, so rows the comparer treats as equal may change their
        /// relative order.
        /// </summary>
        private ReadOnlyRecordTable SortRepeaterElementOutputCollection(RepeaterElementModel repeaterElementMDO, ReadOnlyRecordTable tableValue, TemplateExecutionContext execution)
        {
            if (repeaterElementMDO.GetSortDescriptors().Count > 0)
            {
                RecordSortComparer repeaterSortBindingValueComparer = new RecordSortComparer(execution, repeaterElementMDO);
                var sorted = tableValue.Rows.ToArray();
                Array.Sort(sorted, repeaterSortBindingValueComparer);
                return new DataTableValue(tableValue.Type, sorted);
            }

            return tableValue;
        }

        /// <inheritdoc />
        protected override (object? result, string printResult) ProvideElementResult_Field(FieldElementModel fieldElementMDO, TemplateExecutionContext execution)
        {
            // On binding failure both the value and the printed text are empty.
            if (!TryGetBindableElementValueBindingValue(fieldElementMDO, execution, out FormulaValue? bindingResultValue))
                return (null, string.Empty);
            
            string printResult;
            object? result;

            // GS1 data takes precedence: when the value is valid GS1 data, its original text
            // serves as both value and printed text, and formatting is skipped.
            if (TryGetGs1DataString(fieldElementMDO, bindingResultValue, execution, out string? gs1DataString))
            {
                result = gs1DataString;
                printResult = gs1DataString;
            }
            else
            {
                // Otherwise the printed text comes from localization or formatting, and the value
                // is the CLR equivalent from GetClrValue, so the two can differ, for example a
                // decimal value with a formatted text.
                printResult = GetResultText(fieldElementMDO, bindingResultValue, execution);
                result = GetClrValue(bindingResultValue);
            }

            return (result, printResult);
        }

        /// <summary>
        /// Both checks below run in turn, and when a value matches both, the table result
        /// overwrites the single-element result. An invalid GS1 value makes GetGs1Data record an
        /// error and return null, so this method returns false and the field falls back to normal
        /// formatting with that error already recorded.
        /// </summary>
        private bool TryGetGs1DataString(FieldElementModel fieldElementMDO, FormulaValue bindingResultValue, TemplateExecutionContext execution, [NotNullWhen(true)] out string? gs1DataString)
        {
            gs1DataString = null;
            
            {
                Gs1Element? gs1ElementValue = bindingResultValue as Gs1Element;
                if (gs1ElementValue != null)
                    gs1DataString = GetGs1Data(fieldElementMDO, gs1ElementValue, execution)?.GetOriginalData();
            }

            {
                TableValue? gs1ElementTableValue = bindingResultValue as TableValue;
                if (gs1ElementTableValue != null && FormulaRecordType.Create().Equals(gs1ElementTableValue.Type.ToRecord()))
                    gs1DataString = GetGs1Data(fieldElementMDO, gs1ElementTableValue, execution)?.GetOriginalData();
            }

            return gs1DataString != null;
        }

        private string GetResultText(FieldElementModel fieldElementMDO, FormulaValue bindingResultValue, TemplateExecutionContext execution)
        {
            //formattting of option set values is inconsistent between Power Fx functions
            //there Text(condition, DateTimeFormat.StandardDateShortTimePattern) and Text(condition) and they don't return the same text
            //at the same time option set is the only type that supports multilingual option sets
            //so source option set values are preferred in case source option sets can be found
            OptionSetValue? optionSetValue = bindingResultValue as OptionSetValue;
            
            // A localized option set label takes precedence over the format string; if
            // localization fails, the value is formatted like any other value.
            if (optionSetValue != null && TryLocalizeOptionSetValue(optionSetValue, out string? printResult2))
                return printResult2;
            
            // The format string is derived from the element's formatting info and passed to the
            // engine's formatter.
            string formatString = GetFormatString(fieldElementMDO.GetFormattingInfo());
            
            // A formatting failure is recorded, but whatever text TryFormatValue put in its out
            // parameter is still returned.
            if(PowerFxEngine.TryFormatValue(bindingResultValue, formatString, out string printResult3) != true)
                execution.AddProcessingGeneralError($"Unable to format element '{fieldElementMDO.Id}' with format string '{formatString}' for value of type {bindingResultValue.Type.GetName()}. Wrong format is applied.");
            
            return printResult3;
        }

        /// <summary>
        /// Looks up, in the engine, the option set named by the value's type. Only a DataOptionSet
        /// that has a label for this option yields a result, and the final text comes from
        /// TryGetLocalizedStringCore applied to that raw label.
        /// </summary>
        private bool TryLocalizeOptionSetValue(OptionSetValue optionSetValue, [NotNullWhen(true)] out string? result)
        {
            result = null;
            if (!PowerFxEngine.TryGetOptionSet(optionSetValue.Type.OptionSetName.Value, out OptionSet? optionSetRaw))
                return false;
            
            //tag values are not localized, unlike the labels
            if(optionSetRaw is not DataOptionSet optionSet)
                return false;
                        
            if (!optionSet.TryGetLabel(optionSetValue.Option, out string? rawLabel))
                return false;
            
            return TryGetLocalizedStringCore(rawLabel, out result);
        }
        
        /// <summary>
        /// Converts a Power Fx value into the CLR value stored as the field result. Dates and
        /// date-times are converted to the local time zone. Records, tables, blobs, errors, untyped
        /// objects and blanks all become an empty string, and any other type throws
        /// ValueOfUnsupportedTypeException.
        /// </summary>
        private object? GetClrValue(FormulaValue value)
        {
            return value switch
            {
                StringValue stringValue => stringValue.Value,
                BooleanValue booleanValue => booleanValue.Value,
                OptionSetValue optionSetValue => optionSetValue.Option,
                GuidValue guidValue => guidValue.Value,
                ColorValue colorValue => colorValue.Value,
                DecimalValue decimalValue => decimalValue.Value,
                NumberValue numberValue => numberValue.Value,
                TimeValue timeValue => timeValue.Value,
                DateValue dateValue => dateValue.GetConvertedValue(TimeZoneInfo.Local),
                DateTimeValue dateTimeValue => dateTimeValue.GetConvertedValue(TimeZoneInfo.Local),
                
                RecordValue or TableValue or BlobValue or ErrorValue or UntypedObjectValue or BlankValue => string.Empty,
                _ => throw new ValueOfUnsupportedTypeException(value)
            };
        }

        /// <inheritdoc />
        protected override IEnumerable ProvideElementResult_Group(GroupRepeaterElement groupElementMDO, TemplateExecutionContext execution)
        {
            // The binding must produce a table; its records are grouped by the element's key
            // bindings, and the groups are then sorted like any other repeater.
            if (!TryGetBindableElementValueBindingValue(groupElementMDO, execution, out FormulaValue? bindingResultValue))
                return DataTableValue.Empty();

            if (bindingResultValue is not TableValue inputTableValue)
            {
                execution.AddProcessingGeneralError("The target data source must be a collection of items.");
                return DataTableValue.Empty();
            }

            ReadOnlyRecordTable tableValue = CreateGroupTableValue(groupElementMDO, inputTableValue, execution);
            return SortRepeaterElementOutputCollection(groupElementMDO, tableValue, execution);
        }

        private ReadOnlyRecordTable CreateGroupTableValue(GroupRepeaterElement groupElementMDO, TableValue inputTableValue, TemplateExecutionContext execution)
        {
            // Maps each distinct key to the records that share it; GroupKey equality compares the
            // key values one position at a time.
            Dictionary<GroupKey, List<RecordValue>> groupKeyBagToGroupRecordValuesMappings = new Dictionary<GroupKey, List<RecordValue>>();

            ModelDataObjectCollection<GroupByBindingModel> groupByKeyBindings = groupElementMDO.GetDataObjects();
            // Without key bindings there is nothing to group by, so an error is recorded and an
            // empty table returned.
            if (groupByKeyBindings.Count == 0)
            {
                execution.AddProcessingGeneralError("At least one group by key binding is required for a group element.");
                return DataTableValue.Empty();
            }

            foreach (DValue<RecordValue> inputRecordDValue in inputTableValue.Rows)
            {
                // Rows that hold no record are skipped silently and do not form a group.
                RecordValue? inputRecordValue = inputRecordDValue.Value;
                if (inputRecordValue != null)
                {
                    // One key value per key binding, in binding order; with bindings on a country
                    // and a city, each record gets a two-value key.
                    FormulaValue[] keyValues = new FormulaValue[groupByKeyBindings.Count];
                    for (int groupByKeyBindingIdx = 0; groupByKeyBindingIdx < groupByKeyBindings.Count; groupByKeyBindingIdx++)
                    {
                        BindingModel? groupKeyBinding = groupByKeyBindings[groupByKeyBindingIdx].Binding;
                        if (groupKeyBinding == null)
                        {
                            execution.AddProcessingGeneralError("Group by key binding cannot be null.");
                            return DataTableValue.Empty();
                        }

                        // Each key binding is evaluated with the record as its source; any failure
                        // abandons the whole grouping rather than leaving a record ungrouped.
                        if (TryExecuteBinding(groupKeyBinding, inputRecordValue, execution, out FormulaValue? groupByKeyBindingResult) != true)
                            return DataTableValue.Empty();

                        // Keys must be of a primitive type; a record or table result stops the
                        // grouping with an error.
                        if (groupByKeyBindingResult.Type.GetIsPrimitiveType() != true)
                        {
                            execution.AddProcessingGeneralError($"Data type of group by key binding result must be a primitive type. Actual type is {groupByKeyBindingResult.Type.GetName()}.");
                            return DataTableValue.Empty();
                        }

                        keyValues[groupByKeyBindingIdx] = groupByKeyBindingResult;
                    }

                    // Records with equal keys share one list, in the order they appear in the
                    // input table.
                    GroupKey groupingKey = new GroupKey(keyValues);
                    if (!groupKeyBagToGroupRecordValuesMappings.TryGetValue(groupingKey, out List<RecordValue>? groupingInputRecordValues))
                    {
                        groupingInputRecordValues = new List<RecordValue>();
                        groupKeyBagToGroupRecordValuesMappings[groupingKey] = groupingInputRecordValues;
                    }

                    groupingInputRecordValues.Add(inputRecordValue);
                }
            }
            // The second overload turns the dictionary into group records typed by a
            // RuntimeGroupRecordType built from the element and the input table type.
            return CreateGroupTableValue(groupElementMDO, inputTableValue.Type, groupKeyBagToGroupRecordValuesMappings, execution);
        }

        /// <summary>
        /// Builds one record per group: the key values go into the fields that
        /// RuntimeGroupRecordType names for each key index, and a Values field holds the group's
        /// member records as a table. Groups come out in the dictionary's enumeration order;
        /// ordering by sort descriptors happens afterwards in SortRepeaterElementOutputCollection.
        /// </summary>
        private ReadOnlyRecordTable CreateGroupTableValue(GroupRepeaterElement groupElementMDO, TableType inputRecordCollectionType, Dictionary<GroupKey, List<RecordValue>> groupKeyBagToGroupRecordValuesMappings, TemplateExecutionContext execution)
        {
            RuntimeGroupRecordType groupRecordType = new RuntimeGroupRecordType(groupElementMDO, inputRecordCollectionType, execution);

            // The array is sized to the number of distinct keys, and groupRecordIdx fills it in
            // step with the enumeration.
            RecordValue[] groupRecordValues = new RecordValue[groupKeyBagToGroupRecordValuesMappings.Count];
            int groupRecordIdx = 0;
            foreach (KeyValuePair<GroupKey, List<RecordValue>> kvp in groupKeyBagToGroupRecordValuesMappings)
            {
                GroupKey groupKeyBag = kvp.Key;
                List<RecordValue> groupRecords = kvp.Value;

                DataRecordValue groupRecord = new DataRecordValue(groupRecordType);
                groupRecordValues[groupRecordIdx] = groupRecord;

                for (int groupByKeyValIdx = 0; groupByKeyValIdx < groupKeyBag.GetValueCount(); groupByKeyValIdx++)
                {
                    // A key index with no field name in the group type is skipped, leaving that
                    // field unset.
                    if (groupRecordType.TryGetGroupByKeyFieldNameByIndex(groupByKeyValIdx, out string? groupByKeyFieldName))
                        groupRecord[groupByKeyFieldName] = groupKeyBag.GetValue(groupByKeyValIdx);//set group by key value
                }

                // Member records keep their input order inside Values; for a key shared by records
                // r1 and r3, the Values table holds r1 and then r3.
                groupRecord["Values"] = new DataTableValue(groupRecordType, [.. groupRecords.Select(rv => DValue<RecordValue>.Of(rv))]);
                groupRecordIdx++;
            }

            return new DataTableValue(groupRecordType, groupRecordValues.Select(rv => DValue<RecordValue>.Of(rv)));
        }

        /// <inheritdoc />
        protected override Uri? ProvideElementResult_Hyperlink(HyperlinkElementModel hyperlinkElementMDO, TemplateExecutionContext execution)
        {
            // The result must be text that parses as an absolute URI.
            if (!TryGetBindableElementValueBindingValue(hyperlinkElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            if (bindingResultValue is null)
                return null;

            // A blank result is not a StringValue, so here it is reported as a type error rather
            // than ignored.
            if (bindingResultValue is not StringValue uriStringValue)
            {
                execution.AddProcessingGeneralError($"Expected value of element with ID {hyperlinkElementMDO.Id} is to be a text. Value: {bindingResultValue.ToObject()}. Actual value is {bindingResultValue.Type.GetName()}.");
                return null;
            }

            // UriKind.Absolute rejects relative text such as a path without a scheme, and such
            // text is reported rather than resolved.
            if (!Uri.TryCreate(uriStringValue.Value, UriKind.Absolute, out Uri? uri))
            {
                execution.AddProcessingGeneralError($"Error interpreting link for document element with ID '{hyperlinkElementMDO.Id}' as a fully qualified URI. Expression result text is: {uriStringValue}.");
                return null;
            }

            return uri;
        }

        /// <inheritdoc />
        protected override bool ProvideElementResult_If(IfElementModel ifElementMDO, TemplateExecutionContext execution)
        {
            // A failed binding returns false directly, without applying the element's invert flag.
            if (!TryGetBindableElementValueBindingValue(ifElementMDO, execution, out FormulaValue? bindingResultValue))
                return false;

            bool r;
            switch (bindingResultValue)
            {
                // Only a Boolean result drives the condition; a blank or any other type records an
                // error and counts as false, which the invert flag can still flip.
                case BooleanValue booleanValue:
                    r = booleanValue.Value;
                    break;
                case BlankValue:
                    execution.AddProcessingGeneralError("When a binding is used within an if element, it must not be resolved in an empty value.");
                    r = false;
                    break;
                default:
                    execution.AddProcessingGeneralError($"When a binding is used within an if element, it must be resolved in a value of type Boolean. Actual value type is {bindingResultValue.GetType()}");
                    r = false;
                    break;
            }

            // XOR applies the invert flag: true with invert gives false, false with invert gives
            // true, and without invert the value passes unchanged.
            return r ^ ifElementMDO.GetInvert();
        }

        /// <inheritdoc />
        protected override byte[]? ProvideElementResult_Image(ImageElementModel imageElementMDO, TemplateExecutionContext execution)
        {
            // Blob content is read as bytes, a blank means no image, and any other type is an
            // error.
            if (!TryGetBindableElementValueBindingValue(imageElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            switch (bindingResultValue)
            {
                case BlobValue blobValue:
                {
                    // The asynchronous read is waited on synchronously with no cancellation, so
                    // this call blocks until the blob's bytes are available.
                    return blobValue.GetAsByteArrayAsync(CancellationToken.None).GetAwaiter().GetResult();
                }
                case BlankValue:
                {
                    return null;
                }
                default:
                {
                    execution.AddProcessingGeneralError($"Value of expression is expected to be binary content. Actual type is type '{bindingResultValue.Type.GetName()}' for an image element.");
                    return null;
                }
            }
        }

        /// <inheritdoc />
        protected override IEnumerable ProvideElementResult_List(ListElementModel listElementMDO, TemplateExecutionContext execution)
        {
            // The binding must produce a table, which is then sorted if the element has sort
            // descriptors.
            if (!TryGetBindableElementValueBindingValue(listElementMDO, execution, out FormulaValue? bindingResultValue))
                return DataTableValue.Empty();

            if (bindingResultValue is not TableValue tableValue)
            {
                execution.AddProcessingGeneralError("The target data source must be a collection of items.");
                return DataTableValue.Empty();
            }
            
            // Tables that are not already a ReadOnlyRecordTable are wrapped in a DataTableValue,
            // so the sort step gets the type it takes.
            ReadOnlyRecordTable collectionValue = tableValue is ReadOnlyRecordTable tv
                ? tv
                : new DataTableValue(tableValue);

            return SortRepeaterElementOutputCollection(listElementMDO, collectionValue, execution);
        }

        /// <inheritdoc />
        protected override byte[]? ProvideElementResult_SubDocument(SubDocumentElementModel subDocumentElementMDO, TemplateExecutionContext execution)
        {
            // Same rules as the image element: a blob gives bytes, a blank gives null, and any
            // other type is an error.
            if (!TryGetBindableElementValueBindingValue(subDocumentElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            if (bindingResultValue is BlobValue blobValue)
            {
                return blobValue.GetAsByteArrayAsync(CancellationToken.None).GetAwaiter().GetResult();
            }
            else if (bindingResultValue is BlankValue)
            {
                return null;
            }

            execution.AddProcessingGeneralError($"Value of expression is expected to be binary content. Actual type is type '{bindingResultValue.Type.GetName()}' for a sub-document element.");
            return null;
        }

        /// <inheritdoc />
        protected override (object? result, string printResult) ProvideElementResult_SummaryField(SummaryFieldModel summaryFieldElementMDO, TemplateExecutionContext execution)
        {
            // Evaluates the binding to a table, reduces it with Aggregate and formats the
            // aggregated value.
            if (!TryGetBindableElementValueBindingValue(summaryFieldElementMDO, execution, out FormulaValue? bindingResultValue2))
                return (null, string.Empty);
            
            // A blank or error result is recorded as a warning, not an error, and gives an empty
            // result.
            if (bindingResultValue2 is BlankValue or ErrorValue)
            {
                execution.LogWarning($"The evaluation of the expression of element with ID = '{summaryFieldElementMDO.Id}' resulted in an error or in an empty collection.");
                return (null, string.Empty);
            }

            if (bindingResultValue2 is not TableValue inputTable)
            {
                execution.AddProcessingGeneralError($"The value of the expression of element with ID = '{summaryFieldElementMDO.Id}' is not a collection of records.");
                return (null, string.Empty);
            }
            
            // Tables that are not a ReadOnlyRecordTable are wrapped in a DataTableValue before
            // being passed to Aggregate.
            ReadOnlyRecordTable summarizedCollectionValue = inputTable is ReadOnlyRecordTable tv
                ? tv
                : new DataTableValue(inputTable);
            
            FormulaValue aggregatedValueResult = Aggregate(summaryFieldElementMDO, summarizedCollectionValue, execution);
            // A blank aggregate means no value could be computed, so the element prints nothing.
            if (aggregatedValueResult is BlankValue)
                return (null, string.Empty);

            string formatString = GetFormatString(summaryFieldElementMDO.GetFormattingInfo());
            
            if(PowerFxEngine.TryFormatValue(aggregatedValueResult, formatString, out string printResult3) != true)
                execution.AddProcessingGeneralError($"Unable to format element with ID '{summaryFieldElementMDO.Id}' with format string '{formatString}' for value of type {aggregatedValueResult.Type.GetName()}. Wrong format is applied.");
            // Unlike the field element, the result here is the aggregated FormulaValue itself, not
            // a CLR value; a format failure is recorded, but the formatter's text is still
            // returned.
            return (aggregatedValueResult, printResult3);
        }

        /// <summary>
        /// Determines the type of the values to aggregate: the aggregate-by script is checked
        /// against the table's record type, or without a script the record type itself is used.
        /// Only Decimal, Number, Time and Date item types succeed. Other types record a warning and
        /// return false, and a missing aggregate-by binding returns false with no message.
        /// </summary>
        private bool TryGetAggregationItemType(SummaryFieldModel summaryFieldElementMDO, ReadOnlyRecordTable inputRecordValueCollection, TemplateExecutionContext execution, [NotNullWhen(returnValue: true)] out FormulaType? aggregationItemType)
        {
            RecordType inputRecordCollectionType = inputRecordValueCollection.Type.ToRecord();

            BindingModel? aggregationBindingMDO = summaryFieldElementMDO.GetAggregateBy();
            if(aggregationBindingMDO == null)
            {
                aggregationItemType = null;
                return false;
            }

            if (aggregationBindingMDO.BindingScript != null && !string.IsNullOrWhiteSpace(aggregationBindingMDO.BindingScript))
            {
                CheckResult aggregationItemTypeCheckResult = PowerFxEngine.CheckExpression(aggregationBindingMDO.BindingScript ?? string.Empty, inputRecordCollectionType);
                if (!aggregationItemTypeCheckResult.IsSuccess)
                {
                    string errMsg = aggregationItemTypeCheckResult.Errors.FirstOrDefault()?.Message ?? string.Empty;
                    execution.AddProcessingGeneralError($"Error interpreting expression '{aggregationBindingMDO.BindingScript}' for binding source '{aggregationBindingMDO.BindingSource}'. Error: {errMsg}.");
                    aggregationItemType = null;
                    return false;
                }

                aggregationItemType = aggregationItemTypeCheckResult.ReturnType;
            }
            else
            {
                // Without a script the item type is the record type, which the switch below
                // rejects with a warning.
                aggregationItemType = inputRecordCollectionType;
            }

            switch (aggregationItemType)
            {
                case DecimalType:
                case NumberType:
                case TimeType:
                case DateType:
                    break;
                default:
                    execution.LogWarning($"{summaryFieldElementMDO.DisplayInfo.Name} with ID '{summaryFieldElementMDO.Id}' uses an aggregation expression of type {aggregationItemType.GetName()}. For values of this type a summarized value cannot be calculated.");
                    aggregationItemType = null;
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Prepares values according to the element's ignore-null setting: blanks are either
        /// removed or replaced by the zero of the item type. For 2, blank and 4, removing the blank
        /// gives an average of 3, while replacing it gives (2 + 0 + 4) / 3 = 2. An item type other
        /// than Decimal, Number, Time, Date or DateTime throws when a blank has to be replaced.
        /// </summary>
        private bool TryApplyIgnoreNullValues(SummaryFieldModel summaryFieldElementMDO, FormulaValue[] nullableValuesToAggregate, FormulaType valueType, [NotNullWhen(returnValue: true)] out FormulaValue[]? valuesToAggregate)
        {
            if (summaryFieldElementMDO.GetIgnoreNullValues())
            {
                valuesToAggregate = nullableValuesToAggregate
                    .Where(a => a is not BlankValue)
                    .ToArray();
            }
            else
            {
                // A new array is filled, so the caller's array is not modified when blanks are
                // replaced.
                valuesToAggregate = new FormulaValue[nullableValuesToAggregate.Length];
                for (int idx = 0; idx < nullableValuesToAggregate.Length; idx++)
                {
                    valuesToAggregate[idx] = nullableValuesToAggregate[idx];
                    if (valuesToAggregate[idx] is BlankValue)
                    {
                        // The replacement depends on the item type; dates and date-times become
                        // default(DateTime), which is DateTime.MinValue.
                        valuesToAggregate[idx] = valueType switch
                        {
                            DecimalType => FormulaValue.New(0m),
                            NumberType => FormulaValue.New(0d),
                            TimeType => FormulaValue.New(TimeSpan.Zero),
                            DateType or DateTimeType => FormulaValue.New(default(DateTime)),
                            _ => throw new Exception($"Unsupported value type '{valueType.GetName()}'.")
                        };
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Averages values of the item type: decimals and numbers directly, times by their tick
        /// counts and dates through a decimal tick sum. Unsupported types record a warning, give a
        /// blank value and return false. The casts expect every value to match the item type; a
        /// value of another type makes Cast throw InvalidCastException.
        /// </summary>
        private static bool TryAggregateAverage(SummaryFieldModel summaryFieldElementMDO, FormulaType valueType, FormulaValue[] values, TemplateExecutionContext execution, out FormulaValue aggregatedValue)
        {
            if (valueType is DecimalType)
            {
                decimal average = values.Cast<DecimalValue>().Select(a => a.Value).Average();
                aggregatedValue = FormulaValue.New(average);
            }
            else if (valueType is NumberType)
            {
                double average = values.Cast<NumberValue>().Select(a => a.Value).Average();
                aggregatedValue = FormulaValue.New(average);
            }
            else if (valueType is TimeType)
            {
                // The tick average is computed as double and truncated to whole ticks: ticks 3 and
                // 4 average 3.5 and become 3.
                double ticksAverage = values.Cast<TimeValue>().Select(a => a.Value.Ticks).Average();
                aggregatedValue = FormulaValue.New(TimeSpan.FromTicks((long)ticksAverage));
            }
            else if (valueType is DateType or DateTimeType)
            {
                DateTime[] dates = valueType switch
                {
                    DateType => values.Cast<DateValue>().Select(a => a.GetConvertedValue(null)).ToArray(),
                    DateTimeType => values.Cast<DateTimeValue>().Select(a => a.GetConvertedValue(null)).ToArray(),
                    _ => throw new Exception("Unused data type in query for AggregationBinding.AggregationBindingDataType.")
                };
                // The tick sum is a decimal, so it holds the sum of any number of dates without
                // wrapping around; the average is truncated back to whole ticks.
                decimal ticksSum = 0;
                foreach (DateTime date in dates)
                    ticksSum += date.Ticks;
                // For ticks 10 and 13 the sum is 23, and 23 / 2 = 11.5 becomes 11 ticks through
                // the cast to long.
                DateTime average = new DateTime((long)(ticksSum / dates.Length));
                aggregatedValue = FormulaValue.New(average);
            }
            else
            {
                execution.LogWarning($"{summaryFieldElementMDO.DisplayInfo.Name} with ID '{summaryFieldElementMDO.Id}' uses '{summaryFieldElementMDO.GetAggregateFunction()}' aggregation function for a value of type '{valueType.GetName()}'. The result is not changed.");
                aggregatedValue = FormulaValue.NewBlank();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same type dispatch as the average: decimals and numbers by value, times and
        /// dates by ticks, and any other type records a warning and yields a blank with false.
        /// </summary>
        private static bool TryAggregateMax(SummaryFieldModel summaryFieldElementMDO, FormulaType valueType, FormulaValue[] values, TemplateExecutionContext execution, out FormulaValue aggregatedValue)
        {
            if (valueType is DecimalType)
            {
                decimal max = values.Cast<DecimalValue>().Select(a => a.Value).Max();
                aggregatedValue = FormulaValue.New(max);
            }
            else if (valueType is NumberType)
            {
                double max = values.Cast<NumberValue>().Select(a => a.Value).Max();
                aggregatedValue = FormulaValue.New(max);
            }
            else if (valueType is TimeType)
            {
                // The ticks pass through double before being turned back into a TimeSpan.
                double ticksMax = values.Cast<TimeValue>().Select(a => a.Value.Ticks).Max();
                aggregatedValue = FormulaValue.New(TimeSpan.FromTicks((long)ticksMax));
            }
            else if (valueType is DateType or DateTimeType)
            {
                DateTime[] dates = valueType switch
                {
                    DateType => values.Cast<DateValue>().Select(a => a.GetConvertedValue(null)).ToArray(),
                    DateTimeType => values.Cast<DateTimeValue>().Select(a => a.GetConvertedValue(null)).ToArray(),
                    _ => throw new Exception("Unused data type in query for AggregationBinding.AggregationBindingDataType.")
                };
                // The maximum is taken over ticks and rebuilt as a new DateTime, so the Kind of
                // the original value is not carried over.
                DateTime max = new DateTime(dates.Max(a => a.Ticks));
                aggregatedValue = FormulaValue.New(max);
            }
            else
            {
                execution.LogWarning($"{summaryFieldElementMDO.DisplayInfo.Name} with ID '{summaryFieldElementMDO.Id}' uses '{summaryFieldElementMDO.GetAggregateFunction()}' aggregation function for a value of type '{valueType.GetName()}'. The result is not changed.");
                aggregatedValue = FormulaValue.NewBlank();
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Counterpart of TryAggregateMax that takes the smallest value, with the same type
        /// handling.
        /// </summary>
        private static bool TryAggregateMin(SummaryFieldModel summaryFieldElementMDO, FormulaType valueType, FormulaValue[] values, TemplateExecutionContext execution, out FormulaValue aggregatedValue)
        {
            if (valueType is DecimalType)
            {
                decimal min = values.Cast<DecimalValue>().Select(a => a.Value).Min();
                aggregatedValue = FormulaValue.New(min);
            }
            else if (valueType is NumberType)
            {
                double min = values.Cast<NumberValue>().Select(a => a.Value).Min();
                aggregatedValue = FormulaValue.New(min);
            }
            else if (valueType is TimeType)
            {
                double ticksMin = values.Cast<TimeValue>().Select(a => a.Value.Ticks).Min();
                aggregatedValue = FormulaValue.New(TimeSpan.FromTicks((long)ticksMin));
            }
            else if (valueType is DateType or DateTimeType)
            {
                DateTime[] dates = valueType switch
                {
                    DateType => values.Cast<DateValue>().Select(a => a.GetConvertedValue(null)).ToArray(),
                    DateTimeType => values.Cast<DateTimeValue>().Select(a => a.GetConvertedValue(null)).ToArray(),
                    _ => throw new Exception("Unused data type in query for AggregationBinding.AggregationBindingDataType.")
                };
                // As with the maximum, the result is rebuilt from ticks with an unspecified
                // DateTimeKind.
                DateTime min = new DateTime(dates.Min(a => a.Ticks));
                aggregatedValue = FormulaValue.New(min);
            }
            else
            {
                execution.LogWarning($"{summaryFieldElementMDO.DisplayInfo.Name} with ID '{summaryFieldElementMDO.Id}' uses '{summaryFieldElementMDO.GetAggregateFunction()}' aggregation function for a value of type '{valueType.GetName()}'. The result is not changed.");
                aggregatedValue = FormulaValue.NewBlank();
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Sums only decimal and number values; times, dates and every other type get the warning
        /// and a blank result.
        /// </summary>
        private static bool TryAggregateSum(SummaryFieldModel summaryFieldElementMDO, FormulaType valueType, FormulaValue[] values, TemplateExecutionContext execution, out FormulaValue aggregatedValue)
        {
            if (valueType is DecimalType)
            {
                // Decimal addition throws OverflowException when the total exceeds the decimal
                // range, whereas a double sum becomes infinity instead.
                decimal sum = values.Cast<DecimalValue>().Select(a => a.Value).Sum();
                aggregatedValue = FormulaValue.New(sum);
            }
            else if (valueType is NumberType)
            {
                double sum = values.Cast<NumberValue>().Select(a => a.Value).Sum();
                aggregatedValue = FormulaValue.New(sum);
            }
            else
            {
                execution.LogWarning($"{summaryFieldElementMDO.DisplayInfo.Name} with ID '{summaryFieldElementMDO.Id}' uses '{summaryFieldElementMDO.GetAggregateFunction()}' aggregation function for a value of type '{valueType.GetName()}'. The result is not changed.");
                aggregatedValue = FormulaValue.NewBlank();
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Computes the sample standard deviation by dividing the squared deviations by n - 1. For
        /// 2, 4 and 6 the average is 4, the squared deviations sum to 8, 8 / 2 = 4 and the result
        /// is 2. Decimals are converted to double first, and an empty set gives 0. Other types
        /// record a warning and yield a blank with false.
        /// </summary>
        private static bool TryAggregateStdDev(SummaryFieldModel summaryFieldElementMDO, FormulaType valueType, FormulaValue[] values, TemplateExecutionContext execution, out FormulaValue aggregatedValue)
        {
            if (valueType is DecimalType or NumberType)
            {
                double[] doubleValues = valueType switch
                {
                    DecimalType => values.Cast<DecimalValue>().Select(a => (double)a.Value).ToArray(),
                    NumberType => values.Cast<NumberValue>().Select(a => (double)a.Value).ToArray(),
                    _ => throw new Exception("Unused data type in query for AggregationBinding.AggregationBindingDataType.")
                };
                
                double doubleValue = 0;
                // An empty input skips the computation and keeps 0, so Average is never called on
                // an empty sequence, which would throw.
                if (doubleValues.Length > 0)
                {
                    double average = doubleValues.Average(); //cannot easily adopt formula from wiki to expresion style due to unavailability of position index function
                    doubleValue = Math.Sqrt(doubleValues.Sum(a => Math.Pow(a - average, 2)) / (doubleValues.Length - 1));
                }

                aggregatedValue = FormulaValue.New(doubleValue);
            }
            else
            {
                execution.LogWarning($"{summaryFieldElementMDO.DisplayInfo.Name} with ID '{summaryFieldElementMDO.Id}' uses '{summaryFieldElementMDO.GetAggregateFunction()}' aggregation function for a value of type '{valueType.GetName()}'. The result is not changed.");
                aggregatedValue = FormulaValue.NewBlank();
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        protected override object? ProvideElementResult_Var(VarDataObject varElementMDO, TemplateExecutionContext execution)
        {
            // The name is checked before the binding runs, so an unnamed variable is neither
            // evaluated nor stored.
            if (string.IsNullOrWhiteSpace(varElementMDO.Name))
            {
                execution.AddProcessingGeneralError("Missing name of the variable element.");
                return null;
            }

            if (!TryGetBindableElementValueBindingValue(varElementMDO, execution, out FormulaValue? bindingResultValue))
                return null;

            // Written through the indexer under the variable's name; on binding failure this line
            // is never reached.
            execution.VariablesMappingRaw[varElementMDO.Name] = bindingResultValue;
            return bindingResultValue;
        }

        /// <summary>
        /// Composite dictionary key for grouping: it holds one FormulaValue per group-by binding
        /// and compares them position by position through FormulaValueComparer. Equals and
        /// GetHashCode both delegate each value to that comparer. Position matters, so the key (A,
        /// B) does not equal (B, A).
        /// </summary>
        internal sealed class GroupKey
        {
            /// <summary>
            /// The array is stored by reference, so the caller must not change it after the key has
            /// been put into a dictionary.
            /// </summary>
            private FormulaValue[] values;

            public GroupKey(FormulaValue[] values)
            {
                this.values = values;
            }

            public FormulaValue GetValue(int index)
            {
                return values[index];
            }

            /// <summary>
            /// A null array counts as zero values.
            /// </summary>
            public int GetValueCount()
            {
                if (values == null)
                    return 0;

                return values.Length;
            }

            public override bool Equals(object? obj)
            {
                GroupKey? other = obj as GroupKey;
                if (other == null)
                    return false;

                // Keys of different lengths never compare equal.
                if (values.Length != other.values.Length)
                    return false;

                for (int idx = 0; idx < values.Length; idx++)
                {
                    if (!FormulaValueComparer.GetInstance().Equals(values[idx], other.values[idx]))
                        return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                // The combination depends on order: for value hashes h1 and h2 the result is (29 *
                // 63689 + h1) * 63689 + h2, so swapping the two values usually changes the hash.
                int hash = 29;
                foreach (FormulaValue value in values)
                {
                    int valueHash = FormulaValueComparer.GetInstance().GetHashCode(value);
                    hash = hash * 63689 + valueHash;
                }

                return hash;
            }
        }
    }
}
