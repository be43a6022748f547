namespace Cyledex.Documents.Reporting.Model.Data
{
	/// <summary>
	/// Represents the source of a bound value.
	/// </summary>
	public interface IBindingSource
	{
		DataKind DataKind { get; }

		/// <summary>
		/// The data source the bound value comes from.
		/// </summary>
		DataSourceBase OriginDataSource { get; }

		object Value { get; }

		ValueObjectBase ValueObject { get; }
	}
}
