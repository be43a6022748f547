/*
 * Holds a command's result; adds nothing to VariableBase.
 */
namespace Cyledex.ReportingServices.Data
{
    public class Result : VariableBase
    {
    }
}
