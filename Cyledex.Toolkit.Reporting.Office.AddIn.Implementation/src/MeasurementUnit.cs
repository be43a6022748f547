/*
 * Three measurement units: inches, millimeters and points; Inches is the default value zero.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum MeasurementUnit
{
    Inches,

    Millimeters,

    Points
}
