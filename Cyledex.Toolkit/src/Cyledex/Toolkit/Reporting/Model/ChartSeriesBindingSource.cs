/*
 * Provides one shared object that marks a binding's source as chart series. The constructor is
 * private and the instance is created once when the type initialises, so Get always returns that
 * same object.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model;

/// <include file="ModelDoc/ChartSeriesBindingSource.xml" path='docs/doc-members/member[@name="Class:ChartSeriesBindingSource"]/*'/>
[ComVisible(true)]
public class ChartSeriesBindingSource : IBindingSource
{
	#region Singleton
	/// <summary>
	/// Private, so no second instance can be made.
	/// </summary>
	private ChartSeriesBindingSource() { }

	private static readonly ChartSeriesBindingSource _instance = new ChartSeriesBindingSource();

	/// <include file="ModelDoc/ChartSeriesBindingSource.xml" path='docs/doc-members/member[@name="Method:Get()"]/*'/>
	public static ChartSeriesBindingSource Get() => _instance;

	/// <include file="ModelDoc/DocumentIndexBindingSource.xml" path='docs/doc-members/member[@name="Method:ToString()"]/*' />
	public override string ToString() => $"ChartSeries";

	#endregion
}
