using System.Linq;
using System.Windows;

namespace Cyledex.ReportingServices.Wpf
{
    public static class MessageDialog
    {
        /// <summary>
        /// The active window of the application, or null when there is none (e.g. inside an Office host).
        /// </summary>
        public static Window GetCurrentWindow()
        {
            return Application.Current == null ? null : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        }

        public static void Alert(string message)
        {
            var owner = GetCurrentWindow();
            if (owner == null)
                MessageBox.Show(message, "Cyledex", MessageBoxButton.OK, MessageBoxImage.Warning);
            else
                MessageBox.Show(owner, message, "Cyledex", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
