/*
 * Converts an HDM type graph into a Power Fx FormulaType and collects the option sets created for
 * enums along the way. Each call to Convert uses a fresh instance, so its caches last for a single
 * conversion. Within that conversion, each enum, record and boxing type is built once and then
 * reused, and a recursive record type stops recursing because it is cached before its fields are
 * converted. Collections become tables. Record items map directly to a row type, and any other
 * item type is wrapped in a single-field boxing record. Each enum becomes a data option set with a
 * unique name, and these option sets are returned alongside the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;
using RecordType = Cyledex.Toolkit.Reporting.Data.Hdm.RecordType;

namespace Cyledex.Toolkit.PowerFx
{
    internal class HdmToPowerFxTypeConverter
    {
        /// <summary>
        /// Holds converted enum and record types, keyed by HDM type with the dictionary's default
        /// equality. A record is stored here before its fields are converted, so a self-reference
        /// gets the same, still-incomplete DataRecordType.
        /// </summary>
        private readonly Dictionary<IType, FormulaType>
            _hdmComplexTypeToPfxTypeMappings = new Dictionary<IType, FormulaType>();
        
        /// <summary>
        /// Boxing wrappers are kept apart from the other cache because one HDM type, such as an
        /// enum, can map both to its own FormulaType and to a boxing record when it is a collection
        /// item.
        /// </summary>
        private readonly Dictionary<IType, BoxingRecordType>
            _hdmTypeToPfxBoxingRecordTypeMappings = new Dictionary<IType, BoxingRecordType>();
        
        /// <summary>
        /// Option sets in creation order, handed back to the caller by Convert.
        /// </summary>
        private readonly List<OptionSet> _optionSets = new List<OptionSet>();
        /// <summary>
        /// Every option set name issued so far; EnsureOptionSetUniqueName checks against it, and
        /// ConvertEnumType adds to it.
        /// </summary>
        private readonly HashSet<string> _optionSetNames = new HashSet<string>();

        /// <summary>
        /// Only Convert creates instances, which keeps the caches from being shared between
        /// conversions.
        /// </summary>
        private HdmToPowerFxTypeConverter() { }
            
        /// <summary>
        /// Converting the same HDM type instance twice in one call yields the same FormulaType.
        /// optionSets holds only the sets created during this call.
        /// </summary>
        public static FormulaType Convert(IType typeHDM, out ImmutableArray<OptionSet> optionSets)
        {
            var converter = new HdmToPowerFxTypeConverter();
            var result = converter.ConvertType(typeHDM);
            optionSets = converter._optionSets.ToImmutableArray();
            return result;
        }

        private FormulaType ConvertType(IType typeHDM)
        {
            switch (typeHDM)
            {
                case PrimitiveType primitiveTypeHDM:
                    return ConvertPrimitiveType(primitiveTypeHDM);
                case EnumType enumTypeHDM:
                    return ConvertEnumType(enumTypeHDM);
                case RecordType recordTypeHDM:
                    return ConvertRecordType(recordTypeHDM);
                case CollectionType collectionTypeHDM:
                    return ConvertCollectionType(collectionTypeHDM);
                default:
                    throw new Exception($"Type of argument {nameof(typeHDM)} is not supported: {typeHDM.GetType()}");
            }
        }

        private FormulaType ConvertPrimitiveType(PrimitiveType primitiveTypeHDM)
        {
            // The pairings are not one-to-one by name: DurationType maps to Time and BinaryType
            // maps to Blob. Any other primitive kind throws.
            switch (primitiveTypeHDM)
            {
                case Reporting.Data.Hdm.StringType stringType:
                    return FormulaType.String;
                case Reporting.Data.Hdm.DecimalType decimalType:
                    return FormulaType.Decimal;
                case Reporting.Data.Hdm.BooleanType booleanType:
                    return FormulaType.Boolean;
                case Reporting.Data.Hdm.DateTimeType dateTimeType:
                    return FormulaType.DateTime;
                case DurationType durationType:
                    return FormulaType.Time;
                case BinaryType binaryType:
                    return FormulaType.Blob;
                default:
                    throw new ValueOfUnsupportedTypeException(primitiveTypeHDM);
            }
        }
            
        private OptionSetValueType ConvertEnumType(EnumType enumTypeHDM)
        {
            if (_hdmComplexTypeToPfxTypeMappings.TryGetValue(enumTypeHDM, out var result))
                return (OptionSetValueType)result;
                
            // Two different enum types that are both named "Status" become the option sets
            // "Status" and "Status2".
            string name = EnsureOptionSetUniqueName(enumTypeHDM.Name);
            _optionSetNames.Add(name);
                
            var returnTypeOptionSet =
                new DataOptionSet(
                    name,
                    GetEnumMetadata(enumTypeHDM));
            _optionSets.Add(returnTypeOptionSet);
            
            // The enum is cached by its HDM instance, so every later reference to it returns this
            // same option set type and creates no new set.
            _hdmComplexTypeToPfxTypeMappings.Add(enumTypeHDM, returnTypeOptionSet.FormulaType);
        
            return returnTypeOptionSet.FormulaType;
        }

        /// <summary>
        /// Label codes are null when Options is null. ToDictionary throws if two enum values share
        /// a name.
        /// </summary>
        private EnumTypeMetadata GetEnumMetadata(EnumType enumTypeHDM)
        {
            return new EnumTypeMetadata(
                enumTypeHDM.Options?.LabelCode,
                enumTypeHDM.Values.ToDictionary(
                    value => value.Name,
                    value => new EnumValueMetadata(value.Options?.LabelCode)));
        }
        
        /// <summary>
        /// Returns the name unchanged when it is free. Otherwise it appends 2, 3, … until it finds
        /// a free name: if "Status" and "Status2" are taken, the result is "Status3". It does not
        /// record the name it returns, so the caller must add it to _optionSetNames.
        /// </summary>
        private string EnsureOptionSetUniqueName(string optionSetName)
        {
            if (!_optionSetNames.Contains(optionSetName))
                return optionSetName;

            int counter = 2;
            string name;
            while (_optionSetNames.Contains(name = optionSetName + counter))
                ++counter;
            
            return name;
        }

        private DataRecordType ConvertRecordType(RecordType recordTypeHDM)
        {
            if (_hdmComplexTypeToPfxTypeMappings.TryGetValue(recordTypeHDM, out var result))
                return (DataRecordType)result;
            
            // Registering the record before converting its fields lets a field that refers back to
            // this record, directly or through a collection, find it in the cache instead of
            // recursing forever.
            var recordTypePFX = new DataRecordType(recordTypeHDM.Name);
            _hdmComplexTypeToPfxTypeMappings.Add(recordTypeHDM, recordTypePFX);
            
            foreach (var field in recordTypeHDM.Fields)
            {
                // Each field type is converted recursively, and fields are added in the HDM field
                // order.
                var fieldType = ConvertType(field.Type);
                var metadata = GetFieldMetadata(field);

                recordTypePFX.AddField(
                    field.Name,
                    fieldType,
                    metadata);
            }

            return recordTypePFX;
        }
        
        /// <summary>
        /// Returns null when the field has no metadata. Otherwise it builds the Power Fx metadata
        /// subtype that matches the HDM metadata subtype, maps any content-type or component enum,
        /// and then copies the shared label code and display name.
        /// </summary>
        private FieldMetadata GetFieldMetadata(Field fieldHDM)
        {
            var metadataHDM = fieldHDM.Metadata;
            if (metadataHDM == null)
                return null;
            
            var labelCode = metadataHDM.LabelCode;
            var displayName = metadataHDM.DisplayName;

            FieldMetadata result;
            // The metadata is chosen by its own runtime type alone. It is not checked against the
            // field's type. An unrecognized enum member inside any branch throws
            // InvalidValueException.
            switch (metadataHDM)
            {
                case Reporting.Data.Hdm.DecimalFieldMetadata decimalFieldMetadata:
                    result = new DecimalFieldMetadata()
                    {
                        Precision = decimalFieldMetadata.Precision
                    };
                    break;
                case Reporting.Data.Hdm.StringFieldMetadata stringFieldMetadata:
                    result = new StringFieldMetadata()
                    {
                        ContentType = stringFieldMetadata.ContentType switch
                        {
                            Reporting.Data.Hdm.StringContentType.PlainText => StringContentType.PlainText,
                            Reporting.Data.Hdm.StringContentType.Html => StringContentType.Html,
                            _ => throw new InvalidValueException<Reporting.Data.Hdm.StringContentType>(stringFieldMetadata.ContentType)
                        }
                    };
                    break;
                case Reporting.Data.Hdm.DateTimeFieldMetadata dateTimeFieldMetadata:
                    result = new DateTimeFieldMetadata()
                    {
                        DateTimeComponents = dateTimeFieldMetadata.DateTimeComponents switch
                        {
                            Reporting.Data.Hdm.DateTimeComponents.DateAndTime => DateTimeComponents.DateAndTime,
                            Reporting.Data.Hdm.DateTimeComponents.DateOnly => DateTimeComponents.DateOnly,
                            Reporting.Data.Hdm.DateTimeComponents.TimeOnly => DateTimeComponents.TimeOnly,
                            _ => throw new InvalidValueException<Reporting.Data.Hdm.DateTimeComponents>(dateTimeFieldMetadata.DateTimeComponents)
                        }
                    };
                    break;
                case Reporting.Data.Hdm.DurationFieldMetadata durationFieldMetadata:
                    result = new DurationFieldMetadata();
                    break;
                case Reporting.Data.Hdm.BooleanFieldMetadata booleanFieldMetadata:
                    result = new BooleanFieldMetadata();
                    break;
                case BinaryFieldMetadata blobFieldMetadata:
                    result = new BlobFieldMetadata()
                    {
                        ContentType = blobFieldMetadata.ContentType switch
                        {
                            BinaryContentType.Unknown => BlobContentType.Unknown,
                            BinaryContentType.BitmapImage => BlobContentType.BitmapImage,
                            _ => throw new InvalidValueException<BinaryContentType>(blobFieldMetadata.ContentType)
                        }
                    };
                    break;
                case Reporting.Data.Hdm.EnumFieldMetadata optionSetFieldMetadata:
                    result = new EnumFieldMetadata();
                    break;
                case Reporting.Data.Hdm.RecordFieldMetadata fieldMetadata:
                    result = new RecordFieldMetadata();
                    break;
                case Reporting.Data.Hdm.CollectionFieldMetadata complexFieldMetadata:
                    result = new CollectionFieldMetadata();
                    break;
                default:
                    throw new Exception($"Type of argument {nameof(metadataHDM)} is not supported: {metadataHDM.GetType()}");
            }
                    
            // The shared properties are set once here, after whichever branch built the subtype.
            result.LabelCode = labelCode;
            result.DisplayName = displayName;
            
            return result;
        }

        private TableType ConvertCollectionType(CollectionType collectionTypeHDM)
        {
            // Record items need no wrapper, so the record type becomes the table's row type
            // directly.
            if (collectionTypeHDM.CollectionItemType is RecordType recordTypeHDM)
                return ConvertRecordType(recordTypeHDM).ToTable();

            // Primitive, enum and nested-collection items cannot be table rows themselves, so they
            // are wrapped in a one-field record.
            var t = CreateBoxingRecordType(collectionTypeHDM.CollectionItemType);
            return t.ToTable();
        }
        
        private BoxingRecordType CreateBoxingRecordType(IType typeHDM)
        {
            // The cache is keyed by item type, so two collections with the same item type share
            // one boxing record type.
            if (_hdmTypeToPfxBoxingRecordTypeMappings.TryGetValue(typeHDM, out var boxingRecordTypePFX))
                return boxingRecordTypePFX;

            // An item type named "Decimal", for example, yields the record name "DecimalInRecord".
            boxingRecordTypePFX = new BoxingRecordType($"{typeHDM.Name}InRecord");
            // The wrapper is registered before its inner type is converted, so a cycle that passes
            // through this item type returns this instance.
            _hdmTypeToPfxBoxingRecordTypeMappings.Add(typeHDM, boxingRecordTypePFX);

            FormulaType boxingFieldType = ConvertType(typeHDM);
            boxingRecordTypePFX.SetBoxingFieldType(boxingFieldType);

            return boxingRecordTypePFX;
        }
    }
}
