namespace Cyledex.ReportingServices.Wpf
{
    /// <summary>
    /// The name the reporting-services dialogs give to Cyledex.Wpf's OK/Cancel form.
    /// </summary>
    public class ConfirmationBaseForm : Cyledex.Wpf.Shared.ConfirmationForm
    {
    }
}
