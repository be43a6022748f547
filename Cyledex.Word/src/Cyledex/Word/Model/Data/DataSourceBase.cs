using System.Xml;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.Metadata.Generated.Cyledex.Word.Data.BaseClasses;
using Cyledex.Word.Model.Data.DotNetObject;
using Cyledex.Word.Model.Data.Xml;

namespace Cyledex.Word.Model.Data
{
    /// <summary>Represents an object that can be used as a data source for merging data with a template document. The <see cref="DataSourceBase"/> class provides methods to get <see cref="ValueObjectBase">ValueObject</see> instances by data model paths.</summary>
    public abstract class DataSourceBase : IBindingSource
    {
        #region Private Members

        /// <summary>
        /// Raw value as stored after OnSetValue; it may differ from what the caller assigned.
        /// </summary>
        private object value;

        private string name;

        private ValueObjectBase valueObject;

        /// <summary>
        /// Records any assignment, including one that sets null or leaves the value unchanged.
        /// </summary>
        private bool isSet;
        #endregion



        #region Public Members

        /// <summary>Gets the enumeration value that specifies the data model of the current data source.</summary>
        /// <seealso cref="Value"/>
        [ScrProductFeature(1229, SupportLevel.Available)]
        public abstract DataKind DataKind
        {
            get;
        }

        /// <exclude/>
        internal DataSourceBase()
        {
        }

        /// <exclude />
        DataSourceBase IBindingSource.OriginDataSource
        {
            get
            {
                return this;
            }
        }

        /// <summary>Gets the name of the data source.</summary>
        /// <seealso cref="DataContext"/>
        public string Name
        {
            get
            {
                return name;
            }
        }

        internal void setName(string value)
        {
            name = value;
        }

        /// <summary>Gets the binding source object. The binding source object can be a root value, a field value corresponding to the data source binding path or collection items enumerator.</summary>
        /// <seealso cref="DataKind"/>
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                isSet = true;

                // Compares references. Assigning the same instance again skips OnSetValue and the
                // rewrap, but still marks the value as set.
                if (this.value == value)
                {
                    return;
                }
                // Subclasses may replace the value before it is stored; the typed source unwraps
                // query results here.
                OnSetValue(ref value);
                this.value = value;
                // ValueObject is rebuilt only when Value is assigned, so it stays null until the
                // first assignment.
                ValueObject = ValueObjectBase.Create(this.DataKind, this.value, null);
            }
        }

        /// <summary>Gets the <see cref="ValueObjectBase">ValueObject</see> corresponding to the current <see cref="Value"/>.</summary>
        public ValueObjectBase ValueObject
        {
            get { return valueObject; }
            private set { valueObject = value; }
        }

        internal bool IsValueAssigned()
        {
            return isSet;
        }

        /// <exclude />
        protected internal virtual void OnSetValue(ref object value)
        {
        }
        #endregion

        #region Internal Methods

        internal virtual void LoadFromXml(XmlNode defXml)
        {
            setName(XmlAttributeHelpers.GetAttribute(defXml, SchemaNames.ATTR_NAME));
        }
        #endregion
    }
}
