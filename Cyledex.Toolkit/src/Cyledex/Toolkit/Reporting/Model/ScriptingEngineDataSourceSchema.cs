namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Data source schema implementation used by <c>docx.md</c> and <c>docx.xml</c> data sources.
	/// </summary>
	internal abstract class ScriptingEngineDataSourceSchema
	{
		/// <summary>
		/// Keeps the schema this one was derived from.
		/// </summary>
		protected ScriptingEngineDataSourceSchema(DataSourceSchema originDataSourceSchema)
		{
			OriginDataSourceSchema = originDataSourceSchema;
		}

		public DataSourceSchema OriginDataSourceSchema { get; }
	}
}
