namespace Cyledex.Toolkit.Documents.Fields
{
    /// <summary>
    /// Represents a base class for all form field classes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class FormField : Element
    {
	    /// <summary>
	    /// Key under which IsEnabled is stored in the element's property storage.
	    /// </summary>
	    internal static readonly PropertyKey<bool> enabledKey =
            new PropertyKey<bool>(@"IsEnabled");

		/// <summary>
		/// Key under which Name is stored; it is write-only here.
		/// </summary>
		internal static readonly PropertyKey<string> NameProperty =
            new PropertyKey<string>(@"Name");

        /// <summary>
        /// Creates a new <see cref="FormField"/> instance.
        /// </summary>
        public FormField()
        {
        }

        /// <summary>
        /// Enables or disables the form field.
        /// </summary>
        public bool IsEnabled
        {
            get { return GetValue(enabledKey); }
            set { this.SetValue(enabledKey, value); }
        }

        /// <summary>
        /// Sets the form field name.
        /// </summary>
        public string Name
        {
            get { return GetValue(NameProperty); }
            set { this.SetValue(NameProperty, value); }
        }
    }
}
