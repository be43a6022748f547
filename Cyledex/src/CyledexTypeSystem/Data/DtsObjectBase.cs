using System.Collections.Generic;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// Base class of values that hold one <see cref="FieldValue"/> per field of their type.
    /// </summary>
    public abstract class DtsObjectBase : DtsValueBase
    {
        private readonly Dictionary<string, FieldValue> _fieldValues = new Dictionary<string, FieldValue>();

        internal DtsObjectBase(ComplexTypeBase type)
            : base(type)
        {
        }

        /// <summary>
        /// Gets the value of the named field, or null when the type has no such field.
        /// </summary>
        public FieldValue TryGetFieldValue(string name)
        {
            FieldValue fieldValue;
            if (!_fieldValues.TryGetValue(name, out fieldValue))
            {
                FieldInfo fieldInfo = ((ComplexTypeBase)Type).TryGetField(name);
                if (fieldInfo == null)
                    return null;

                fieldValue = new FieldValue(fieldInfo);
                _fieldValues.Add(name, fieldValue);
            }

            return fieldValue;
        }

        /// <summary>
        /// Gets the value of the named field; throws when the type has no such field.
        /// </summary>
        public FieldValue GetFieldValue(string name)
        {
            FieldValue fieldValue = TryGetFieldValue(name);
            if (fieldValue == null)
                throw new KeyNotFoundException(string.Format("Type '{0}' has no field '{1}'.", Type.FullName, name));

            return fieldValue;
        }
    }
}
