namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents Word layout compatibility options.
    /// </summary>
    public class LayoutOptions : DocumentObject
    {
        /// <summary>
        /// The default is false. The key is exposed under a shorter name than the property it
        /// backs.
        /// </summary>
        internal static readonly PropertyKey<bool> DoNotUseHangingIndentationKey = CreateProperty((LayoutOptions o) => o.DoNotUseHangingIndentationAsNumberingTabStop, false);

        /// <summary>
        /// Only this assembly creates instances, so callers reach the options through an owning
        /// object.
        /// </summary>
        internal LayoutOptions()
        {
        }

        /// <summary>
        /// Gets or sets whether hanging indentation of a paragraph is taken into account when calculating the number or bullet position
        /// </summary>
        public bool DoNotUseHangingIndentationAsNumberingTabStop
        {
            get
            {
                return GetValue(DoNotUseHangingIndentationKey);
            }
            set
            {
                SetValue(DoNotUseHangingIndentationKey, value);
            }
        }
    }
}
