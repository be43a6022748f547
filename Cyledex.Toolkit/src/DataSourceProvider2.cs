/*
 * Abstract result provider holding the DataSource given at construction, which is set only there;
 * ToString formats it through a resource template.
 */
using Cyledex.Toolkit.Reporting.Model;

internal abstract class DataSourceProvider2 : ResultProvider
{
	private DataSource dataSource;

	public DataSourceProvider2(DataSource dataSource)
	{
		SetDataSource(dataSource);
	}

	public DataSource DataSource()
	{
		return dataSource;
	}

	private void SetDataSource(DataSource value)
	{
		dataSource = value;
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings2.GetString(1197272968), DataSource());
	}
}
