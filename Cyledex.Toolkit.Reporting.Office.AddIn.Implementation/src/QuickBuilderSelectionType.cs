/*
 * Two kinds of quick-builder selection: an element or the document root.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

internal enum QuickBuilderSelectionType
{
    Element,

    DocumentRoot
}
