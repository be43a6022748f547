/*
 * Models a query document: parameters, variables and a program of execution nodes, all owned by
 * the query, plus a DTS type manager, a result value and display settings. As an IDtsScope, it is
 * the ancestor that nested commands and DtsType markup climb to for type lookups. Execute runs the
 * program nodes in order and returns null at the first node that leaves the context erroneous;
 * otherwise it returns Result. Metadata exposes the type manager as XML, and setting it replaces
 * the manager with a new one loaded from that XML.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Xml.Linq;
using Cyledex.Dml;
using Cyledex.Dml.Annotations;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.ReportingServices.Data;
using Cyledex.ReportingServices.Programming;

namespace Cyledex.ReportingServices.Queries
{
    public class Query : ManagedObject, IDtsScope
    {
        private ManagedCollection<Parameter> _parameters;
        private ManagedCollection<Variable> _variables;
        private ManagedCollection<ExecutionNode> _program;
        
        // Dependency property definition for the ResultProperty
        public static readonly ManagedProperty<DtsValueBase> ResultProperty =
           RegisterProperty((Query o) => o.Result);

        // Dependency property definition for the DisplayName property
        public static readonly ManagedProperty<string> DisplayNameProperty =
            RegisterProperty((Query o) => o.DisplayName);


        /// <summary>
        /// An attached property, so any ManagedObject can carry it; it is read and written through
        /// the static Get and Set pair below.
        /// </summary>
        public static readonly ManagedProperty<string> UseValueForQueryParameterProperty =
            RegisterAttachedProperty<Query, string>("UseValueForQueryParameter", false);

        public Query()
        {
            _parameters = new ManagedCollection<Parameter>(this);
            _variables = new ManagedCollection<Variable>(this);
            _program = new ManagedCollection<ExecutionNode>(this);
            DtsTypeManager = new TypeManager();
        }

        public ObservableCollection<Parameter> Parameters
        {
            get { return _parameters; }
        }
        public ObservableCollection<Variable> Variables
        {
            get { return _variables; }
        }
        
        public ObservableCollection<ExecutionNode> Program
        {
            get { return _program; }
        }

        [Cyledex.Dml.Annotations.DmlSerializationPriorityAttribute]
        public XElement Metadata
        {
            // Serializes the current manager on every read, producing a new XElement each time.
            get { return DtsTypeManager.SerializeToXml(); }
            set
            {
                // Replaces the manager rather than loading into the existing one, so earlier types
                // are dropped and anything still holding the old TypeManager keeps the old
                // instance.
                DtsTypeManager = new TypeManager();
                DtsTypeManager.DeserializeFromXml(value);
            }
        }

        /// <summary>
        /// Assigned only in the constructor and the Metadata setter.
        /// </summary>
        public TypeManager DtsTypeManager { get; private set; }
        
        public DtsValueBase Result
        {
            get { return GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        public TypeBase ResultType { get; set; }

        public string DisplayName
        {
            get { return GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }
 
        public string ParametersFormPartId { get; set; }

        public static string GetUseValueForQueryParameter(ManagedObject obj)
        {
            return obj.GetValue(UseValueForQueryParameterProperty);
        }

        public static void SetUseValueForQueryParameter(ManagedObject obj, string value)
        {
            obj.SetValue(UseValueForQueryParameterProperty, value);
        }

        public DtsValueBase Execute(ExecutionContext context)
        {
            foreach (var node in this.Program)
            {
                node.Execute(context);
                // The flag covers the whole context, so a flag already set before Execute makes it
                // return null after the first node.
                if (context.IsExecutionErroneous)
                {
                    return null;
                }
            }

            return Result;
        }
    }
}
