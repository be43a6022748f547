/*
 * Converts an HDM value into a Power Fx FormulaValue shaped by a target FormulaType. Before
 * dispatching on the value's kind, it checks that the HDM value's type kind matches the kind of
 * the target type. Type mismatches, missing fields and unknown enum names do not throw: they add a
 * Diagnostic and produce a blank value. Unsupported value kinds do throw. Record, collection and
 * boxed values are cached per HDM value instance and registered before their contents are
 * converted, so shared or cyclic references resolve to the same Power Fx value. Each Convert call
 * uses a fresh instance.
 */
using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal class HdmToPowerFxValueConverter
    {
        /// <summary>
        /// Holds converted records and collections, keyed by HDM value with the dictionary's
        /// default equality.
        /// </summary>
        private readonly Dictionary<IValue, FormulaValue>
            _complexHdmValueToPfxValueMappings = new Dictionary<IValue, FormulaValue>();

        /// <summary>
        /// Boxed collection items are cached separately, keyed by the unwrapped HDM value.
        /// </summary>
        private readonly Dictionary<IValue, BoxingRecordValue>
            _hdmValueToPfxBoxingRecordValueMappings = new Dictionary<IValue, BoxingRecordValue>();
        
        /// <summary>
        /// Collects errors in the order they occur. Conversion continues past each one.
        /// </summary>
        private readonly List<Diagnostic> _diagnostics = new List<Diagnostic>();

        private HdmToPowerFxValueConverter() { }
        
        /// <summary>
        /// The result may be blank, or may contain blanks, while diagnostics explain why. An empty
        /// diagnostics collection means no error was recorded.
        /// </summary>
        public static FormulaValue Convert(
            IValue valueHDM,
            FormulaType valueTypePFX,
            out IReadOnlyCollection<Diagnostic> diagnostics)
        {
            var converter = new HdmToPowerFxValueConverter();
            var result = converter.ConvertValue(valueHDM, valueTypePFX);
            // The list itself is exposed as a read-only collection.
            diagnostics = converter._diagnostics;
            return result;
        }

        private FormulaValue ConvertValue(IValue valueHDM, FormulaType valueTypePFX)
        {
            // A null value skips this check and becomes blank below. Only the kinds are compared:
            // an HDM DecimalType against a Power Fx StringType, for example, yields one diagnostic
            // and a blank.
            if (valueHDM != null && !IsValueTypeValid(valueHDM.Type, valueTypePFX))
            {
                 RecordError($"{nameof(valueHDM)}.{nameof(valueHDM.Type)}" +
                     $" ({valueHDM.Type.GetType()}) is not compatible with " +
                     $"{nameof(valueTypePFX)} ({valueTypePFX.GetType()}).");
                 return FormulaValue.NewBlank();
            }
            
            switch (valueHDM)
            {
                case IPrimitiveValue primitiveValueHDM:
                    return ConvertPrimitiveValue(primitiveValueHDM);
                case EnumValue enumValueHDM:
                    return ConvertEnumValue(enumValueHDM, valueTypePFX);
                case Reporting.Data.Hdm.Record recordHDM:
                    return ConvertRecordValue(recordHDM, valueTypePFX);
                case Collection collectionHDM:
                    return ConvertCollectionValue(collectionHDM, valueTypePFX);
                case null:
                    return FormulaValue.NewBlank();
                default:
                    throw new Exception($"Type of argument {nameof(valueHDM)} is not supported: {valueHDM.GetType()}");
            }
        }

        /// <summary>
        /// Returns true only for matching kind pairs, including Duration with Time and Binary with
        /// Blob. It does not compare record fields, option set names or table row types.
        /// </summary>
        private bool IsValueTypeValid(IType valueTypeHDM, FormulaType valueTypePFX)
        {
            switch (valueTypeHDM)
            {
                case Reporting.Data.Hdm.StringType stringType when valueTypePFX is Microsoft.PowerFx.Types.StringType:
                case Reporting.Data.Hdm.DecimalType decimalType when valueTypePFX is Microsoft.PowerFx.Types.DecimalType:
                case Reporting.Data.Hdm.DateTimeType dateTimeType when valueTypePFX is Microsoft.PowerFx.Types.DateTimeType:
                case Reporting.Data.Hdm.BooleanType booleanType when valueTypePFX is Microsoft.PowerFx.Types.BooleanType:
                case DurationType durationType when valueTypePFX is TimeType:
                case BinaryType binaryType when valueTypePFX is BlobType:
                case EnumType enumType when valueTypePFX is OptionSetValueType:
                case Reporting.Data.Hdm.RecordType recordType when valueTypePFX is DataRecordType:
                case CollectionType complexType when valueTypePFX is TableType:
                    return true;
                default:
                    return false;
            }
        }

        private FormulaValue ConvertPrimitiveValue(IPrimitiveValue primitiveValueHDM)
        {
            switch (primitiveValueHDM)
            {
                case Reporting.Data.Hdm.StringValue stringValue:
                    return FormulaValue.New(stringValue.Value);
                case Reporting.Data.Hdm.DecimalValue decimalValue:
                    return FormulaValue.New(decimalValue.Value);
                case Reporting.Data.Hdm.DateTimeValue dateTimeValue:
                    return FormulaValue.New(dateTimeValue.Value);
                case Reporting.Data.Hdm.BooleanValue booleanValue:
                    return FormulaValue.New(booleanValue.Value);
                case DurationValue pfxValue:
                    return FormulaValue.New(pfxValue.Value);
                case BinaryValue blobValue:
                    return FormulaValue.NewBlob(blobValue.Value);
                default:
                    throw new Exception($"Type of argument {nameof(primitiveValueHDM)} is not supported: {primitiveValueHDM.GetType()}");
            }
        }
        
        private FormulaValue ConvertEnumValue(EnumValue enumValueHDM, FormulaType valueTypePFX)
        {
            // Returns blank with a diagnostic when the target is not an option set type.
            if (!(valueTypePFX is OptionSetValueType optionSetValueTypePFX))
            {
                RecordError(
                    $"{nameof(valueTypePFX)} " +
                                $"({valueTypePFX.GetType()}) is not compatible with {nameof(enumValueHDM)}.");
                return FormulaValue.NewBlank();
            }

            // Looks up the HDM value's Name in the option set. If the name is not there, the value
            // becomes blank and a diagnostic is recorded.
            if (!optionSetValueTypePFX.TryGetValue(enumValueHDM.Name, out var optionSetValuePFX))
            {
                RecordError(
                    $"Option set {optionSetValueTypePFX.OptionSetName} does not contain value {enumValueHDM.Name}.");
                return FormulaValue.NewBlank();
            }
            
            return optionSetValuePFX;
        }
        
        private FormulaValue ConvertRecordValue(Reporting.Data.Hdm.Record recordHDM, FormulaType valueTypePFX)
        {
            // A cache hit returns the earlier value, which may still be filling in when the
            // reference is cyclic.
            if (_complexHdmValueToPfxValueMappings.TryGetValue(recordHDM, out var result))
                return (DataRecordValue)result;

            if (!(valueTypePFX is DataRecordType dataRecordTypePFX))
            {
                RecordError($"{nameof(valueTypePFX)} " +
                                        $"({valueTypePFX.GetType()}) is not compatible with {nameof(recordHDM)}.");
                return FormulaValue.NewBlank();
            }
            
            var recordValuePFX = new DataRecordValue(dataRecordTypePFX);
            // Caching the record before its fields are converted ends recursion through records
            // that refer to themselves.
            _complexHdmValueToPfxValueMappings.Add(recordHDM, recordValuePFX);
            
            // The loop follows the Power Fx type's field names, not the HDM fields. HDM fields
            // absent from the type are ignored, and type fields absent from the HDM record get a
            // diagnostic and are left unset.
            foreach (var fieldName in dataRecordTypePFX.FieldNames)
            {
                if (!recordHDM.Type.TryGetField(fieldName, out var fieldHDM))
                {
                    RecordError($"Field `{fieldName}` is not found in {nameof(recordHDM)}'s type {recordHDM.Type.Name}.");
                    continue;
                }
                
                var fieldValueHDM = recordHDM[fieldHDM];
                var fieldTypePFX = dataRecordTypePFX.GetFieldType(fieldName);
                
                // A mismatch inside a field blanks only that field, not the whole record.
                var fieldValuePFX = ConvertValue(fieldValueHDM, fieldTypePFX);

                recordValuePFX[fieldName] = fieldValuePFX;
            }

            return recordValuePFX;
        }
        
        private FormulaValue ConvertCollectionValue(Collection collectionHDM, FormulaType valueTypePFX)
        {
            if (_complexHdmValueToPfxValueMappings.TryGetValue(collectionHDM, out var result))
                return (DataTableValue)result;

            if (!(valueTypePFX is TableType tableTypePFX))
            {
                RecordError($"{nameof(valueTypePFX)} " +
                                        $"({valueTypePFX.GetType()}) is not compatible with {nameof(collectionHDM)}.");
                return FormulaValue.NewBlank();
            }
            
            var tableValuePFX = new DataTableValue(tableTypePFX);
            _complexHdmValueToPfxValueMappings.Add(collectionHDM, tableValuePFX);
            
            // Each item becomes one row. Records are converted against the table's row type, and
            // all other items are boxed, which relies on that row type being a BoxingRecordType.
            foreach (var value in collectionHDM)
            {
                RecordValue itemValuePFX = value switch
                {
                    null => null,
                    Reporting.Data.Hdm.Record record =>
                        (RecordValue)ConvertValue(record, tableValuePFX.Type.ToRecord()),
                    _ => BoxHdmValue(value, (BoxingRecordType)tableValuePFX.Type.ToRecord())
                };

                // A null item still takes a row position, as a blank row.
                tableValuePFX.AddRow(itemValuePFX != null ?  DValue<RecordValue>.Of(itemValuePFX) : DValue<RecordValue>.Of(FormulaValue.NewBlank()));
            }

            return tableValuePFX;
        }

        private BoxingRecordValue BoxHdmValue(IValue valueHDM, BoxingRecordType boxingRecordTypePFX)
        {
            // The same HDM item value appearing again reuses its existing wrapper.
            if (_hdmValueToPfxBoxingRecordValueMappings.TryGetValue(valueHDM, out BoxingRecordValue result))
            {
                return result;
            }

            var boxingRecordValuePFX = new BoxingRecordValue(boxingRecordTypePFX);
            _hdmValueToPfxBoxingRecordValueMappings.Add(valueHDM, boxingRecordValuePFX);
            
            // The unwrapped value is converted against the wrapper's single field type, so
            // mismatches inside it are reported like any other field.
            var valuePFX = ConvertValue(valueHDM, boxingRecordTypePFX.BoxingFieldType);
            boxingRecordValuePFX.SetBoxingFieldValue(valuePFX);

            return boxingRecordValuePFX;
        }

        private void RecordError(string message)
        {
            // Every message gets the same prefix, so callers can tell conversion errors apart.
            _diagnostics.Add(new Diagnostic("Unable to convert HDM model to Power Fx semantic model: " + message));
        }
    }
}
