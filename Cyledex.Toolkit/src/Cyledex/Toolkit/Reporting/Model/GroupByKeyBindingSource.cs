using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents <see cref="GroupByKey">group key</see> as a <see cref="IBindingSource"/>.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class GroupByKeyBindingSource: IBindingSource
    {
        /// <summary>
        /// The constructor is private, so Get() returns the only instance.
        /// </summary>
        private GroupByKeyBindingSource()
        {
        }

        /// <summary>
        /// This one shared instance stands for every group key as a binding source, so callers can
        /// compare against it by reference.
        /// </summary>
        private static readonly GroupByKeyBindingSource _groupByKeyBindingSource = new GroupByKeyBindingSource();

        /// <summary>
        /// Returns a <see cref="GroupByKeyBindingSource">group key</see> binding source.
        /// </summary>
        /// <returns>Group key binding source object.</returns>
        public static GroupByKeyBindingSource Get()
        {
            return _groupByKeyBindingSource;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Resources.GroupByKeyBindingSourceString;
        }
    }
}
