/*
 * Stores an ElementFlags source, a BindingMode and a BindingBase, all set through their setters by
 * the constructor, plus a value object assigned separately by internal code. GetFinalValue reads
 * the result from that value object.
 */
using System;
using Cyledex.Documents.Reporting.Model.Data;

internal sealed class BindingContext
{
    private ElementFlags _source;
    private BindingMode _options;
    private BindingBase _binding;
    private ValueObjectBase _valueObject;

    public BindingContext(ElementFlags source,
                          BindingMode options,
                          BindingBase binding)
    {
        this.SetSource(source);
        this.SetOptions(options);
        this.SetBinding(binding);
    }

    public ElementFlags GetSource()
    {
        return this._source;
    }
    public void SetSource(ElementFlags source)
    {
        if (this._source == source)
            return;
        this._source = source;
    }

    public BindingMode GetOptions()
    {
        return this._options;
    }
    public void SetOptions(BindingMode options)
    {
        if (this._options == options)
            return;
        this._options = options;
    }

    public BindingBase GetBinding()
    {
        return this._binding;
    }
    public void SetBinding(BindingBase binding)
    {
        // Compares by reference rather than Equals, so a distinct but equal binding instance still
        // replaces the stored one.
        if (Object.ReferenceEquals(this._binding, binding))
            return;
        this._binding = binding;
    }

    internal ValueObjectBase GetValueObject()
    {
        return this._valueObject;
    }
    /// <summary>
    /// Unlike the other setters, this assigns without comparing, and null is accepted.
    /// </summary>
    internal void SetValueObject(ValueObjectBase value)
    {
        this._valueObject = value;
    }

    /// <summary>
    /// Returns null until a value object has been assigned.
    /// </summary>
    public object GetFinalValue()
    {
        if (this.GetValueObject() != null)
            return this.GetValueObject().FinalValue;
        return null;
    }
}
