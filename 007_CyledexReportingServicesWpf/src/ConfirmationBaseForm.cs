namespace Cyledex.ReportingServices.Wpf
{
    /// <summary>
    /// The name the dialogs of this part give to 018's OK/Cancel form.
    /// </summary>
    public class ConfirmationBaseForm : Cyledex.Wpf.Shared.ConfirmationForm
    {
    }
}
