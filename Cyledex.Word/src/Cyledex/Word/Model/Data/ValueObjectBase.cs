using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Word.Model.Data.DotNetObject;
using Cyledex.Word.Model.Data.Xml;
using Cyledex.Word.Model.Data.DtsObject;

namespace Cyledex.Word.Model.Data
{
    /// <summary>
    /// The base class of the types which represent a data value or a data container.
    /// </summary>
    public abstract class ValueObjectBase
    {
        #region data

        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        private object _originalValue;
        #endregion

        #region public and protected

        /// <summary>
        /// The <see cref="DataKind"/> of the <see cref="ValueObjectBase"/>
        /// </summary>
        public abstract DataKind DataKind { get; }

        /// <summary>
        /// The underlying data <see cref="System.Type"/>, if set; otherwise - <c>null</c>.
        /// </summary>
        public abstract Type DataType { get; }

        /// <summary>
        /// The value as object.
        /// </summary>
        public abstract object Value { get; }

        /// <summary>
        /// The final value which appears in the document.
        /// </summary>
        protected internal abstract object FinalValue { get; }

        /// <summary>
        /// True is if the data object represents a group of values, False - if it contains actual data
        /// </summary>
        protected abstract bool IsValueGroup { get; }

        internal abstract ValueObjectBase GroupByBinding(DocumentGenerator documentGenerator, 
            BindingBase bindingWithColumnSource, DataSourceBase dataSource);
        #endregion

        #region protected
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="originalValue">The value to wrap</param>
        public ValueObjectBase(object originalValue)
        {
            _originalValue = originalValue;
        }

        /// <summary>
        /// The value which was passed to the constructor.
        /// </summary>
        protected object OriginalValue { get { return _originalValue; } }
        #endregion

        #region internal

        internal bool IsEnumerable()
        {
            return Value is IEnumerable;
        }

        /// <summary>
        /// Value must be non-null here, otherwise GetType throws.
        /// </summary>
        internal virtual string ActualTypeDescription
        {
            get { return Value.GetType().FullName; }
        }

        /// <summary>
        /// Maps a data kind to its concrete value object. Only the Xml kind keeps the data type;
        /// any other kind throws.
        /// </summary>
        internal static ValueObjectBase Create(DataKind dataKind, object value, Type dataType)
        {
            switch (dataKind)
            {
                case DataKind.DotNetObject:
                    return new DotNetObject.ValueObject(value);
                case DataKind.Xml:
                    return new Xml.ValueObject(value, dataType);
                case DataKind.DtsObject:
                    return new Data.DtsObject.ValueObject(value);
                default:
                    throw new Exception(string.Format(TextRes.Get("DataBinding_InvalidDataKind"), dataKind.ToString()));
            }
        }

        internal static ValueObjectBase CreateUntyped(object value, DataKind kind)
        {
            return ValueObjectBase.Create(kind, value, dataType: null);
        }   

        /// <summary>
        /// Returns null for a null or empty sequence. Otherwise the data kind and data type of the
        /// first item are used for the whole array, so all items are expected to share the kind of
        /// the first.
        /// </summary>
        internal static ValueObjectBase Combine(IEnumerable<ValueObjectBase> sourceValues)
        {
            if (sourceValues == null || sourceValues.Count() == 0)
                return null;

            DataKind kind = sourceValues.First().DataKind;
            // The original values are unwrapped, so nested value objects are not kept; Create then
            // rewraps the resulting object array as one list value.
            var objectArray = sourceValues.Select((vo) => { return vo.OriginalValue; }).ToArray();

            return Create(kind, objectArray, sourceValues.First().DataType);
        }

        /// <summary>
        /// Wraps each item of Value with the same data kind and data type as this object. Throws
        /// when Value is not an IEnumerable.
        /// </summary>
        internal virtual IEnumerable<ValueObjectBase> EnumerateItems()
        {
            if (!this.IsEnumerable())
                throw new Exception(TextRes.Get("DataExp_NotAList"));

            return ((IEnumerable)Value).Cast<object>().Select((o) => { return Create(this.DataKind, o, this.DataType); });
        }
        #endregion
    }
}
