/*
 * Extends the CSLA business-object interface with a CheckRules method that returns a bool.
 */
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel
{
    public interface IEntity : IBusinessBase
    {
        new bool CheckRules();
    }
}
