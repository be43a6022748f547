/*
 * Power Fx record type that wraps another type in a single field named Value, with a type name
 * ending in "Wrapper". The field type is set after construction and can then be frozen with
 * MakeReadonly. Until a field type is set, reading BoxingFieldType, looking up Value or comparing
 * for equality throws.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal class BoxingRecordType : RecordType
    {
        private const string BOXING_RECORD_TYPE_NAME_SUFFIX = "Wrapper";
        private const string BOXING_FIELD_NAME = "Value";

        private FormulaType _boxingFieldType;
        private bool _isReadonly;

        public BoxingRecordType(string boxedTypeName)
        {
            Name = boxedTypeName + BOXING_RECORD_TYPE_NAME_SUFFIX;
        }

        public string Name { get; }

        public override string UserVisibleTypeName => Name;

        public override IEnumerable<string> FieldNames => new[] { BOXING_FIELD_NAME };

        /// <summary>
        /// Throws rather than returning null, so TryGetFieldType for "Value" and Equals also throw
        /// until a field type is set.
        /// </summary>
        public FormulaType BoxingFieldType => _boxingFieldType ?? throw new System.Exception($"No boxing field has been specified for {nameof(BoxingRecordType)}");   

        public override bool TryGetFieldType(string name, [NotNullWhen(true)] out FormulaType formulaType)
        {
            if (BOXING_FIELD_NAME.Equals(name))
            {
                formulaType = BoxingFieldType;
                return true;
            }

            formulaType = default;
            return false;
        }

        public void SetBoxingFieldType(FormulaType fieldType)
        {
            // Before MakeReadonly the field type may be replaced any number of times; after it,
            // every call throws.
            if (_isReadonly)
            {
                throw new System.Exception($"Couldn't set boxing field type for type {Name} because the type is readonly.");
            }

            _boxingFieldType = fieldType;
        }

        public override bool Equals(object other)
        {
            return other is BoxingRecordType otherBoxingType && otherBoxingType.BoxingFieldType == this.BoxingFieldType;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public void MakeReadonly()
        {
            _isReadonly = true;
        }
    }
}
