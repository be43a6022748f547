/*
 * Modes a form can be opened in, and how the form was closed.
 */
namespace Cyledex.ReportingServices.Wpf
{
    public enum FormMode
    {
        View,
        Edit,
        Add,
        Show,
        Select
    }

    public enum FormResult
    {
        /// <summary>
        /// Listed first, so an unset FormResult defaults to Unknown.
        /// </summary>
        Unknown,
        Ok,
        Cancel
    }
}
