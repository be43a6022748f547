// Moved out of NotificationForm.xaml.cs when the form went to Cyledex.Toolkit.Reporting.Office.AddIn.Implementation (where NotificationBox shows it): another copy of
// that project's NotificationType, which is built there. Kept out of the build (see the project file).
namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Specifies the notification type for the notification form
    /// </summary>
    internal enum NotificationType
    {
        /// <summary>
        /// Notification type is information
        /// </summary>
        Information,
        /// <summary>
        /// Notification type is question
        /// </summary>
        Question,
        /// <summary>
        /// Notification type is warning
        /// </summary>
        Warning,
        /// <summary>
        /// Notification type is error
        /// </summary>
        Error,
    }
}
