/*
 * Four answers a notification can return: Ok, Cancel, Yes or No.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum NotificationResult
{
    Ok,

    Cancel,

    Yes,

    No
}
