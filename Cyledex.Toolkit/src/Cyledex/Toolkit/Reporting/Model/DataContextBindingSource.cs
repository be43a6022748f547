/*
 * Provides one shared object that marks a binding's source as the data context. The constructor is
 * private and the instance is created once when the type initialises, so Get always returns that
 * same object.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model;

/// <include file="ModelDoc/DataContextBindingSource.xml" path='docs/doc-members/member[@name="Class:DataContextBindingSource"]/*'/>
[ComVisible(true)]
public class DataContextBindingSource : IBindingSource
{
	#region Singleton
	/// <summary>
	/// Private, so no second instance can be made.
	/// </summary>
	private DataContextBindingSource() { }

	private static readonly DataContextBindingSource _instance = new DataContextBindingSource();

	/// <include file="ModelDoc/DataContextBindingSource.xml" path='docs/doc-members/member[@name="Method:Get()"]/*'/>
	public static DataContextBindingSource Get() => _instance;

	/// <include file="ModelDoc/DocumentIndexBindingSource.xml" path='docs/doc-members/member[@name="Method:ToString()"]/*' />
	public override string ToString() => $"DataContext";

	#endregion
}
