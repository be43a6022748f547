/*
 * Two modes for a binding control: Script or Path.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

internal enum BindingControlScriptMode
{
    Script,

    Path
}
