using System;

namespace Cyledex.Word.Model.Data
{
    /// <summary>Provides an alternative way to implement the <see cref="IBindingSource"/> interface and provide custom <see cref="IBindingSource">binding sources</see> for element data bindings.</summary>
    public class ImplicitBindingSource : IBindingSource
    {
        /// <summary>
        /// Unlike DataContext, the value object is kept behind a private setter method.
        /// </summary>
        private DataSourceBase dataSource;
        private ValueObjectBase valueObject;

        internal ImplicitBindingSource(DataSourceBase dataSource, ValueObjectBase valueObject) {
            // Enforces a non-null value object, so DataKind and Value never dereference null.
            if (valueObject == null)
            {
                throw new Exception(@"valueObject cannot be null");
            }
            this.dataSource = dataSource;
            SetValueObjectInternal(valueObject);
        }

        /// <exclude />
        public DataKind DataKind
        {
            get { return this.ValueObject.DataKind; }
        }

        DataSourceBase IBindingSource.OriginDataSource
        {
            get { return this.dataSource; }
        }

        /// <summary>Gets the value stored by the underlying <see cref="ValueObject"/>.</summary>
        public object Value
        {
            get
            {
                return ValueObject.Value;
            }
        }

        /// <summary>Gets the value object corresponding to the current <see cref="Value"/>.</summary>
        public ValueObjectBase ValueObject
        {
            get
            {
                return valueObject;
            }
        }

        private void SetValueObjectInternal(ValueObjectBase valueObject)
        {
            this.valueObject = valueObject;
        }
    }
}
