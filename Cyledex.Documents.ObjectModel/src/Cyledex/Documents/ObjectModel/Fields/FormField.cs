/*
 * Declares a form field element whose enabled flag and name live in the element's property store
 * under static keys, not in instance fields.
 */
namespace Cyledex.Documents.ObjectModel.Fields
{
    using System.Linq.Expressions;

    /// <summary>
    /// Represents a Word form Field structure in document.
    /// </summary>
    public class FormField : Element
    {
        /// <summary>
        /// One key is shared by all FormField instances; it is created with true, while
        /// nameProperty gets no such value.
        /// </summary>
        internal static readonly PropertyKey<bool> isEnabledProperty = DocumentObject.CreateProperty<FormField, bool>(a => a.IsEnabled, true);

        internal static readonly PropertyKey<string> nameProperty = DocumentObject.CreateProperty<FormField, string>(a => a.Name);

        #region C-tor

        public FormField()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies a value indicating whether the field is enabled.
        /// </summary>
        public bool IsEnabled
        {
            // Reads through the shared key, so the value comes from the store that GetValue
            // consults and SetValue writes.
            get { return GetValue<bool>(isEnabledProperty); }
            set { SetValue(isEnabledProperty, value); }
        }

        /// <summary>
        /// Specified the name of the form Field.
        /// </summary>
        public string Name
        {
            get { return GetValue<string>(nameProperty); }
            set { SetValue(nameProperty, value); }
        }

        #endregion
    }
}
