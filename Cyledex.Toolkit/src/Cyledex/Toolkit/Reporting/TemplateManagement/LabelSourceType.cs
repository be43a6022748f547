/*
 * Three fixed-number codes naming the source a label is taken from.
 */
namespace Cyledex.Toolkit.Reporting.TemplateManagement
{
    internal enum LabelSourceType
    {
        SpecifiedByCodeOnly = 0,
        DataSource = 1,
        CustomLabelSection = 2
    }
}
