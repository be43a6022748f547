using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Represents a collection of <see cref="SortDescriptor"/> objects for a specific <see cref="RepeaterElement"/>.
	/// </summary>
	[ComVisible(true)]
	public class SortDescriptorCollection : ModelObjectCollection<SortDescriptor>
	{
		/// <summary>
		/// The owner repeater becomes the parent of the collection's descriptors.
		/// </summary>
		internal SortDescriptorCollection(RepeaterElement ownerElement) : base(ownerElement)
		{
		}
	}
}
