using System.Dynamic;
using System.Xml;

namespace Cyledex.Word.Model.Data.DotNetObject
{
    /// <summary>Represents an object that can be used as a data source for merging data with a template document. The <see cref="DataSource"/> class provides methods to get <see cref="Data.DotNetObject.ValueObject">ValueObject</see> instances by data model paths.</summary>
    /// <remarks>The<see cref="DataSource"/> class is the default data source type for the framework.</remarks>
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

        #region Public Properties
        /// <summary>Specifies that <c>DotNetObject</c> is the default data source type for the framework.</summary>
        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }
        #endregion

        #region Internal (private) Members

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
