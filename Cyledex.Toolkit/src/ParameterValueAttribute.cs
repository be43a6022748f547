/*
 * Attribute, allowed once per parameter and not inherited, carrying a string value that GetValue
 * returns.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
internal sealed class ParameterValueAttribute : Attribute
{
    private readonly string _value;

    public ParameterValueAttribute(string value)
    {
        _value = value;
    }

    public string GetValue()
    {
        return _value;
    }
}
