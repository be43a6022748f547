/*
 * Two outcomes a dialog can report: OK or Cancel; OK is the default value zero.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum DialogResult
{
    OK,

    Cancel
}
