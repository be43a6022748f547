/*
 * Four kinds of notification, from Information and Question through Warning to Error.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum NotificationType
{
    Information,

    Question,

    Warning,
    Error
}
