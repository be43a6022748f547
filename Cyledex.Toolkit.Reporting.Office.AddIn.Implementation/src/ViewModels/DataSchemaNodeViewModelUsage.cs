/*
 * Three contexts a data schema node view model may serve: schema view, binding path selection or
 * label selection.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

public enum DataSchemaNodeViewModelUsage
{
    DataSourceSchemaView,

    BindingPathSelection,

    LabelSelection
}
