using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    /// <summary>
    /// Represents the type of a complex object in a <see cref="PowerFxRuleEngine"/> context.
    /// </summary>
    internal class DataRecordType : RecordType
    {
        /// <summary>
        /// Set by MakeReadonly and never cleared, so once the type is in use its field set cannot
        /// grow.
        /// </summary>
        private bool _isReadonly;
        /// <summary>
        /// Keys are field names compared with the default ordinal, case-sensitive string comparer;
        /// each name maps to its formula type and metadata.
        /// </summary>
        private readonly Dictionary<string, FieldDescriptor> _nameToFieldDescriptorTypeMappings = new Dictionary<string, FieldDescriptor>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRecordType"/> class using the provided <paramref name="name"/>.
        /// </summary>
        /// <param name="name">A <see cref="String"/> representing the name of the type that will be added to the <see cref="PowerFxRuleEngine"/>.</param>
        public DataRecordType(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the name of the type used.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a <see cref="String"/> value representing the name of the type that is visible to users. Here it is the same as the <see cref="Name"/>.
        /// </summary>
        public override string UserVisibleTypeName => Name;

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> of type <see cref="String"/> representing the available
        /// field names of the <see cref="RecordType"/>.
        /// </summary>
        public override IEnumerable<string> FieldNames => _nameToFieldDescriptorTypeMappings.Keys;

        /// <summary>
        /// Tries to retrieve the formula type of the field with the given name.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="formulaType">The formula type of the field, if found.</param>
        /// <returns><c>true</c> if the field exists; otherwise, <c>false</c>.</returns>
        public override bool TryGetFieldType(string name, [NotNullWhen(true)] out FormulaType formulaType)
        {
            // An unknown name yields false with a null type rather than throwing.
            if (_nameToFieldDescriptorTypeMappings.TryGetValue(name, out FieldDescriptor fieldDescriptor))
            {
                formulaType = fieldDescriptor.FormulaType;
                return true;
            }

            formulaType = null;
            return false;
        }

        /// <summary>
        /// Looks up the metadata passed to AddField for the named field, or returns false with null
        /// when no such field exists.
        /// </summary>
        public bool TryGetFieldMetadata(string fieldName, out FieldMetadata fieldMetadata)
        {
            if (_nameToFieldDescriptorTypeMappings.TryGetValue(fieldName, out FieldDescriptor fieldDescriptor))
            {
                fieldMetadata = fieldDescriptor.Metadata;
                return true;
            }

            fieldMetadata = null;
            return false;
        }

        /// <summary>
        /// Identity is by name alone: two instances with the same name are equal even if their
        /// fields differ, so names must be unique among registered types.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is DataRecordType otherDataRecordType && otherDataRecordType.Name == Name;
        }

        /// <summary>
        /// Must stay consistent with Equals, which compares only Name; a null Name would throw
        /// here.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        /// <summary>
        /// Fields may be added only before MakeReadonly is called, and each name only once; either
        /// violation throws.
        /// </summary>
        public void AddField(string name, FormulaType formulaType, FieldMetadata fieldMetadata)
        {
            if (_isReadonly)
                throw new Exception($"Type '{Name}' cannot be created because it is already used.");

            if (_nameToFieldDescriptorTypeMappings.ContainsKey(name))
                throw new Exception($"Type '{Name}' cannot be created because it already has a field '{name}'.");

            _nameToFieldDescriptorTypeMappings.Add(name, new FieldDescriptor(formulaType, fieldMetadata));
        }

        /// <summary>
        /// Call once the type has been handed to the engine, so later AddField calls fail instead
        /// of changing a type already in use.
        /// </summary>
        public void MakeReadonly()
        {
            _isReadonly = true;
        }

        /// <summary>
        /// Pairs the formula type with its metadata so both lookups share one dictionary.
        /// </summary>
        private sealed record FieldDescriptor(FormulaType FormulaType, FieldMetadata Metadata);
    }
}
