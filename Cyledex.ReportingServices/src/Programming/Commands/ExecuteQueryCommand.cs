/*
 * Holds the settings for running a query by id: QueryId as a managed property, plus an owned
 * collection of QueryParameterValue items. Each item pairs a plain Name with a managed DTS value.
 * The result slot comes from SingleResultCommand.
 */
using System.Linq.Expressions;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.ReportingServices.Data;

namespace Cyledex.ReportingServices.Programming.Commands
{
    public class ExecuteQueryCommand : SingleResultCommand
    {
        private ManagedCollection<QueryParameterValue> _queryParameterValues;

        public ExecuteQueryCommand()
        {
            // Created with the command as owner and exposed without a setter, so the collection
            // instance is fixed for the command's lifetime.
            _queryParameterValues = new ManagedCollection<QueryParameterValue>(this);
        }

        public static readonly ManagedProperty<string> QueryIdProperty =
            RegisterProperty((ExecuteQueryCommand o) => o.QueryId);

        public string QueryId
        {
            get { return GetValue(QueryIdProperty); }
            set { SetValue(QueryIdProperty, value); }
        }

        public ManagedCollection<QueryParameterValue> ParameterValues
        {
            get { return _queryParameterValues; }
        }

        protected override void OnExecute(ExecutionContext context)
        {
        }
    }

    /// <summary>
    /// Name is an ordinary auto-property, while Value is a registered managed property stored
    /// through GetValue and SetValue.
    /// </summary>
    public class QueryParameterValue : ManagedObject
    {
        public static readonly ManagedProperty<DtsValueBase> ValueProperty =
            RegisterProperty((QueryParameterValue o) => o.Value);

        public string Name { get; set; }

        public DtsValueBase Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
