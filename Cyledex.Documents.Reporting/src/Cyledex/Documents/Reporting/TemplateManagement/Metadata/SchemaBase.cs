using System.Xml.Linq;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
	/// <summary>
	/// The base class for classes that describe the structure of a <see cref="DataSource"/> of specific
	/// <see cref="TemplateManagement.Metadata.DataKind"/>;
	/// </summary>
	public abstract class SchemaBase
	{
		/// <summary>
		/// Writes this schema as child content of the given element; ReadSchema must accept the
		/// same layout.
		/// </summary>
		internal abstract void WriteSchema(XElement source);

		internal abstract void ReadSchema(XElement source);
	}
}
