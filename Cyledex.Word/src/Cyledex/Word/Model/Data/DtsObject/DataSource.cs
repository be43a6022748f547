using System.Collections.Generic;
using System.Xml;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.Word.Model.Data.DtsObject
{
    /// <summary>Represents an object that can be used as a data source for merging data with a template document. The <see cref="DataSource"/> class provides methods to get <see cref="Data.DtsObject.ValueObject">ValueObject</see> instances by data model paths.</summary>
    public class DataSource : DataSourceBase
    {
        #region Constructors
        /// <summary>
        /// Internal: instances are created by the framework.
        /// </summary>
        internal DataSource()
        {
        }
        #endregion

        #region Public Members
        /// <exclude />
        public override DataKind DataKind
        {
            get { return DataKind.DtsObject; }
        }

        /// <summary>Gets the values of the document parameters, or <see langword="null"/> if the document has no parameters.</summary>
        public Dictionary<string, DtsValueBase> ParameterValues
        {
            get; private set;
        }
        #endregion

        #region Internal Methods

        /// <exclude />
        protected internal override void OnSetValue(ref object value)
        {
            // A query result is unwrapped: the stored value is its result value, and its
            // parameters are kept for @ bindings.
            if (value is DrsQueryExecutionResult)
            {
                DrsQueryExecutionResult queryResult = (DrsQueryExecutionResult)value;
                value = queryResult.ResultValue;
                // ParameterValues changes only when a query result is assigned; assigning a plain
                // value keeps the previous parameters.
                this.ParameterValues = queryResult.ParameterValues;
            }

            base.OnSetValue(ref value);
        }

        /// <summary>
        /// Adds nothing to the base loading, which reads only the name attribute.
        /// </summary>
        internal override void LoadFromXml(XmlNode defXml)
        {
            base.LoadFromXml(defXml);
            
        }
        #endregion
    }
}
