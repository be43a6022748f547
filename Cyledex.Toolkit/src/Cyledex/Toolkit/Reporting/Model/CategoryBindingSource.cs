using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents binding to the categories of the `parent` <see cref="ChartElement"/>.
    /// </summary>
    [ComVisible(true)]
    public class CategoryBindingSource : IBindingSource
    {
        /// <summary>
        /// Private constructor keeps the shared instance the only one, so code may compare category
        /// sources by reference.
        /// </summary>
        private CategoryBindingSource()
        {
        }

        private static readonly CategoryBindingSource sharedInstance = new CategoryBindingSource();

        /// <summary>
        /// Gets a fixed binding source.
        /// </summary>
        public static CategoryBindingSource Get()
        {
            return sharedInstance;
        }

        public override string ToString()
        {
            return ResourceStrings2.DecodeString(1197271963);
        }
    }
}
