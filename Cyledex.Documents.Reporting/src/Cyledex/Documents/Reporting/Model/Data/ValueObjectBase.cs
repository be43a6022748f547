/*
 * Wraps a raw value read from a data source so templates can bind to it. Each DataKind has its own
 * subclass, which decides how the raw value is shown as Value, reduced to a FinalValue and
 * grouped. Create picks the subclass from the kind, and EnumerateItems and MergeValues build their
 * new wrappers through it, so derived items keep the parent's kind and data type. The raw value is
 * stored once by the constructor and is not replaced afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Documents.Reporting.Model.Data
{
    public abstract class ValueObjectBase
    {
        private object mOriginalValue;

        protected object OriginalValue
        {
            get
            {
                return this.mOriginalValue;
            }
        }

        private void SetOriginalValue(object value)
        {
            this.mOriginalValue = value;
        }

        public abstract DataKind DataKind
        {
            get;
        }

        public abstract Type DataType
        {
            get;
        }

        public abstract object Value
        {
            get;
        }

        /// <summary>
        /// A string Value also passes this test, because string implements IEnumerable.
        /// </summary>
        internal bool IsValueEnumerable()
        {
            return this.Value is System.Collections.IEnumerable;
        }

        internal virtual string GetTypeName()
        {
            return this.Value.GetType().FullName;
        }

        protected internal abstract object FinalValue
        {
            get;
        }

        protected abstract bool IsValueGroup
        {
            get;
        }

        internal abstract ValueObjectBase GroupBy(DocumentGenerator documentGenerator, BindingBase binding, DataSourceBase dataSource);

        public ValueObjectBase(object originalValue)
        {
            SetOriginalValue(originalValue);
        }

        /// <summary>
        /// Only the Xml kind receives dataType; the other two kinds are built from the value alone,
        /// and any other kind, including an undefined enum value, throws.
        /// </summary>
        internal static ValueObjectBase Create(DataKind dataKind, object value, Type dataType)
        {
            DataKind kind = dataKind;

            if (kind == DataKind.DotNetObject)
            {
                return new Cyledex.Documents.Reporting.Model.Data.DotNetObject.ValueObject(value);
            }

            if (kind == DataKind.Xml)
            {
                return new Cyledex.Documents.Reporting.Model.Data.Xml.ValueObject(value, dataType);
            }

            if (kind == DataKind.DtsObject)
            {
                return new Cyledex.Documents.Reporting.Model.Data.DtsObject.ValueObject(value);
            }

            throw new Exception(string.Format(@"Unexpected data kind ""{0}"".", dataKind));

        }

        internal static ValueObjectBase CreateUntyped(object value, DataKind dataKind)
        {
            return ValueObjectBase.Create(dataKind, value, null);
        }

        internal static ValueObjectBase MergeValues(IEnumerable<ValueObjectBase> valueList)
        {
            if (valueList == null || valueList.Count() == 0)
            {
                return null;
            }

            // Kind and data type come from the first element only; the merged value is an object
            // array of every element's raw value, so three wrappers become one new value object
            // over a three-item array.
            DataKind o = valueList.First().DataKind;
            return ValueObjectBase.Create(o, valueList.Select(valueObject => valueObject.OriginalValue).ToArray(), valueList.First().DataType);
        }

        internal virtual IEnumerable<ValueObjectBase> EnumerateItems()
        {
            if (!this.IsValueEnumerable())
            {
                throw new Exception("Binding does not return collection of values.");
            }

            // The Select is deferred, so each item is wrapped only as the sequence is enumerated,
            // and every wrapper inherits this object's kind and data type.
            return ((System.Collections.IEnumerable)this.Value).Cast<object>().Select(item => this.convertValueObject(item));
        }

        private ValueObjectBase convertValueObject(object value)
        {
            return ValueObjectBase.Create(this.DataKind, value, this.DataType);
        }
    }
}
