using System;

namespace Cyledex.Word.Model.Data
{
    /// <summary>Represents the current binding context within an input data source.</summary>
    public class DataContext : IBindingSource
    {
        private DataSourceBase dataSource;

        private ValueObjectBase valueObject;


        #region Constructors
        internal DataContext(DataSourceBase dataSource, ValueObjectBase valueObject)
        {
            // Enforces a non-null value object, so DataKind and Value never dereference null.
            if (valueObject == null)
            {
                throw new Exception(@"valueObject cannot be null");
            }
            this.dataSource = dataSource;
            this.ValueObject = valueObject;
        }
        #endregion

        #region Public Properties

        /// <exclude />
        public DataKind DataKind
        {
            get { return this.ValueObject.DataKind; }
        }

        DataSourceBase IBindingSource.OriginDataSource
        {
            get { return this.dataSource; }
        }

        /// <summary>Gets the current data context in the input data source.</summary>
        public object Value
        {
            get { return this.ValueObject.Value; }
        }

        /// <summary>Gets the current data context in the input data source.</summary>
        public ValueObjectBase ValueObject
        {
            get { return valueObject; }

            private set { valueObject = value; }
        }

        #endregion
    }
}
