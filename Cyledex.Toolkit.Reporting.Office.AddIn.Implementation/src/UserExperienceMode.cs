/*
 * Two modes with explicit values 1 and 2, so the default value zero matches neither member.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum UserExperienceMode
{
    Developer = 1,

    EndUser = 2,
}
