using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

/// <summary>
/// Data object for a sort descriptor, holding its binding and sort direction.
/// </summary>
internal sealed class SortDescriptor2 : ModelDataObject
{
    private BindingModel binding;
    private SortDirection direction;

    /// <summary>
    /// Initializes a new instance of the <see cref="SortDescriptor2"/> class.
    /// </summary>
    public SortDescriptor2() : base() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SortDescriptor2"/> class from a sort descriptor.
    /// </summary>
    /// <param name="descriptor">The sort descriptor to copy the binding and direction from.</param>
    public SortDescriptor2(SortDescriptor descriptor) : base(descriptor)
    {
        // A null binding is not wrapped, so the binding field stays null.
        if (descriptor.Binding != null)
        {
            this.SetBinding(new BindingModel(descriptor.Binding));
        }

        SetDirection(descriptor.SortDirection);
    }

    public BindingModel GetBinding()
    {
        return binding;
    }

    /// <summary>
    /// Goes through SetPropertyValue rather than a plain field assignment, so binding changes pass
    /// through the base class's property handling.
    /// </summary>
    public void SetBinding(BindingModel value)
    {
        this.SetPropertyValue(ref binding, value);
    }

    /// <summary>
    /// Gets the sort direction.
    /// </summary>
    public SortDirection GetDirection()
    {
        return direction;
    }

    public void SetDirection(SortDirection value)
    {
        this.SetPropertyValue(ref direction, value);
    }
}
