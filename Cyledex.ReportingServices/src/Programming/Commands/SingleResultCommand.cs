/*
 * Base for commands that yield one value. It adds a managed Result property holding the Result
 * variable that a subclass fills during execution, as DotNetMethodCallCommand does.
 */
using System.Linq.Expressions;
using Cyledex.Dml;
using Cyledex.ReportingServices.Data;

namespace Cyledex.ReportingServices.Programming.Commands
{
    public abstract class SingleResultCommand : ExecutionNode
    {
        // Dependency property definition for the ResultProperty
        public static readonly ManagedProperty<Result> ResultProperty =
           RegisterProperty((SingleResultCommand o) => o.Result);

        public Result Result
        {
            get { return GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }
    }
}
