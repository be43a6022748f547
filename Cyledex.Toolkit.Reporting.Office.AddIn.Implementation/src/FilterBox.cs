using System.Windows.Controls;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The text box the panes and editors type a filter into.
    /// </summary>
    public class FilterBox : TextBox
    {
    }
}
