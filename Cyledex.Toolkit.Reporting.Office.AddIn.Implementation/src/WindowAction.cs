/*
 * Two window actions: None, the default value zero, or Close.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum WindowAction
{
    None,

    Close
}
