using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>The bindings and fields of stored templates the execution tests build.</summary>
    public class ExecutionTests
    {
        internal static BindingModel Binding(string id, IBindingSource source, string script) => new BindingModel(id) { BindingSource = source, BindingScript = script };

        internal static FieldElementModel Field(string id, IBindingSource source, string script)
        {
            var field = new FieldElementModel(id);
            field.SetValueBinding(Binding("b" + id, source, script));
            return field;
        }
    }
}
