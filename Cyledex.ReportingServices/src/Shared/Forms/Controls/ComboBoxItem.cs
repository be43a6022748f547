/*
 * Plain combo box item holding display text, a value and extra data.
 */
namespace Cyledex.ReportingServices.Shared.Forms.Controls
{
    public class ComboBoxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
        public object Data { get; set; }
    }
}
