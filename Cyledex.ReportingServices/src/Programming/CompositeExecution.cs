/*
 * Base for nodes that run a sequence of child nodes: OnExecute executes every child in order,
 * passing the same context. Unlike Query.Execute, it doesn't check the error flag between
 * children, so later children still run after an earlier one records an error.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Cyledex.Dml;

namespace Cyledex.ReportingServices.Programming
{
    public abstract class CompositeExecution : ExecutionNode
    {
        // Dependency property registration
        public static readonly ManagedProperty<IEnumerable<ExecutionNode>> ChildrenProperty =
            RegisterProperty((CompositeExecution o) => o.Children);

        public IEnumerable<ExecutionNode> Children
        {
            get { return GetValue(ChildrenProperty); }
            set { SetValue(ChildrenProperty, value); }
        }

        protected override void OnExecute(ExecutionContext context)
        {
            foreach (var executionNode in Children)
            {
                executionNode.Execute(context);
            }
        }
    }
}
