using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// A strongly typed collection of <see cref="GroupByKey"/> objects.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class GroupByKeyCollection : ModelObjectCollection<GroupByKey>
    {
        /// <summary>
        /// The owner is passed to the base collection, which makes each added key a child of this
        /// element, so that OwnerElement can find it.
        /// </summary>
        internal GroupByKeyCollection(GroupElement owner)
            : base(owner)
        {
        }
    }
}
