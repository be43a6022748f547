using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Provides a source for use in <see cref="Binding"/> objects used in <see cref="SortDescriptor"/> objects. 
	/// </summary>
	/// <remarks>
	/// <para>
	/// An instance is obtained via the static <see cref="Get"/> method.
	/// </para>
	/// </remarks>
	[ComVisible(true)]
	public class SortDescriptorBindingSource : IBindingSource
	{
		/// <summary>
		/// Private constructor, so Get returns the only instance.
		/// </summary>
		private SortDescriptorBindingSource()
		{
		}

		

		/// <summary>
		/// Gets the <see cref="SortDescriptorBindingSource"/> instance.
		/// </summary>
		/// <returns>The object instance.</returns>
		public static SortDescriptorBindingSource Get()
		{
			return sm_instance;
		}

		private static readonly SortDescriptorBindingSource sm_instance = new();

		/// <inheritdoc />
		public override string ToString()
		{
			return nameof(SortDescriptor);
		}
	}
}
