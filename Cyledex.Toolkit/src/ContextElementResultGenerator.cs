using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using System.Linq;

/// <summary>
/// Generates the result of a context element from its value binding.
/// </summary>
internal sealed class ContextElementResultGenerator :
    ContextResultProvider
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ContextElementResultGenerator" /> class.
    /// </summary>
    /// <param name="node">The node.</param>
    public ContextElementResultGenerator(ContextElement node) : base(node) { }

    /// <inheritdoc/>
    protected override Result GenerateResult()
    {
        // Registers the context in the dependency graph before the value binding is
        // read.
        this.GetContext().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataContextProvider(this.GetContext());
        if (this.GetContext().ValueBinding != null)
        {
            return this.GetContext().ValueBinding.Result;
        }
        else
        {
            // A missing binding yields an erroneous result with one diagnostic instead of
            // throwing.
            return PowerFxResult.CreateErroneous(new[] { Diagnostic.Error(string.Format("Value not calculated for {0}", this.GetContext())) });
        }
    }
}
