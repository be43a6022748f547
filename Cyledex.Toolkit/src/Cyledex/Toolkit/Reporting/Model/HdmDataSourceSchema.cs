using System;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents an HDM based data source schema - the entry point for data source metadata processing.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HdmDataSourceSchema : DataSourceSchema
    {
        /// <summary>
        /// Assigned only in the constructors and never replaced afterwards.
        /// </summary>
        private readonly IType _rootValueType;

        private HdmDataSourceSchema(string id, IType rootValueType)
            : base(id)
        {
            _rootValueType = rootValueType;
        }

        /// <summary>
        /// The root type is rebuilt from the stored data object whenever a schema is loaded.
        /// </summary>
        internal HdmDataSourceSchema(HdmDataSourceSchemaDataObject hdmDataObject)
            : base(hdmDataObject)
        {
            _rootValueType = hdmDataObject.ToHdmType();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="HdmDataSourceSchema"/> class.
        /// </summary>
        /// <param name="rootValueType"> The schema root value type.</param>
        /// <returns>An instance of the <see cref="HdmDataSourceSchema"/> class.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="rootValueType"/> is null.</exception>
        public static HdmDataSourceSchema Create(IType rootValueType)
        {
            if (rootValueType == null)
                throw new ArgumentNullException(nameof(rootValueType));

            // Each public call gets a new GUID id in "N" format, which has 32 hex digits and no
            // hyphens, so two created schemas never share an id.
            return new HdmDataSourceSchema(Guid.NewGuid().ToString("N"), rootValueType);
        }

        /// <summary>
        /// Internal callers supply the id themselves. The null check matches the public overload.
        /// </summary>
        internal static HdmDataSourceSchema Create(string id, IType rootValueType)
        {
            if (rootValueType == null)
                throw new ArgumentNullException(nameof(rootValueType));

            return new HdmDataSourceSchema(id, rootValueType);
        }

        /// <summary>
        /// Gets the schema root value type.
        /// </summary>
        public IType RootValueType => _rootValueType;
    }
}
