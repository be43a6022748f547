using System.Windows.Input;

namespace Cyledex.ReportingServices.Wpf
{
    /// <summary>
    /// The commands of a form's footer buttons; <see cref="Form"/> binds them to its handlers.
    /// </summary>
    public static class FormCommands
    {
        public static readonly RoutedUICommand Ok = new RoutedUICommand("OK", "Ok", typeof(FormCommands));
        public static readonly RoutedUICommand Cancel = new RoutedUICommand("Cancel", "Cancel", typeof(FormCommands));
        public static readonly RoutedUICommand Select = new RoutedUICommand("Select", "Select", typeof(FormCommands));
        public static readonly RoutedUICommand Exit = new RoutedUICommand("Close", "Exit", typeof(FormCommands));
    }
}
