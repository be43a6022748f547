/*
 * A Power Fx record type whose fields live in a name-to-type dictionary filled through AddField,
 * and the engine reads that same dictionary through FieldNames and TryGetFieldType. Equality and
 * hashing use Name alone. Once MakeReadonly is called, the field set is frozen and any further
 * AddField throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords
{
    internal class GenericRecordType : RecordType
    {
        private readonly string _userVisibleTypeName;
        /// <summary>
        /// Keys are field names compared with the default case-sensitive ordinal string comparer,
        /// so "Amount" and "amount" are two distinct fields.
        /// </summary>
        private readonly Dictionary<string, FormulaType> _fieldNameToTypeMappings = new Dictionary<string, FormulaType>();
        private bool _isReadonly;

        #region Constructor

        public GenericRecordType(string name, string userVisibleTypeName)
        {
            Name = name;
            _userVisibleTypeName = userVisibleTypeName;
        }

        public GenericRecordType(string name)
            : this(name, name)
        {
        }

        #endregion

        public string Name { get; }

        #region RecordType Interface Implementation

        public override string UserVisibleTypeName => _userVisibleTypeName;

        public override IEnumerable<string> FieldNames => _fieldNameToTypeMappings.Keys;

        public override bool TryGetFieldType(string name, [NotNullWhen(true)] out FormulaType formulaType)
        {
            return _fieldNameToTypeMappings.TryGetValue(name, out formulaType);
        }

        #endregion

        #region Formge Public API

        /// <summary>
        /// Fields are not compared, so two instances with the same Name but different fields are
        /// equal; Name must identify one shape.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is GenericRecordType record && record.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        #endregion

        #region Formge Internal API

        /// <summary>
        /// Throws a plain Exception when frozen or when the name already exists; the explicit
        /// duplicate check gives a message naming the record type instead of the dictionary's own
        /// error.
        /// </summary>
        public void AddField(string name, FormulaType formulaType)
        {
            if (_isReadonly)
            {
                throw new Exception("Attempt to modify readonly record type: " + Name + ". Call MakeReadonly() to enable modifications.");
            }
            if (_fieldNameToTypeMappings.ContainsKey(name))
            {
                throw new Exception("Attempt to add field '" + name + "' that already exists in the record type: " + Name + ".");
            }

            _fieldNameToTypeMappings.Add(name, formulaType);
        }

        public void MakeReadonly()
        {
            _isReadonly = true;
        }

        #endregion
    }
}
