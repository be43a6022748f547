/*
 * Attribute carrying a class type string fixed at construction and a settable enabled flag; it can
 * be applied several times to any target and is not inherited.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
internal sealed class WebServiceAccessBaseAttribute : Attribute
{
    private readonly string _classType;
    /// <summary>
    /// Starts false; the constructor never sets it.
    /// </summary>
    private bool _isEnabled;

    public WebServiceAccessBaseAttribute(string classType)
    {
        _classType = classType;
    }

    public string ClassType()
    {
        return _classType;
    }

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            _isEnabled = value;
        }
    }
}
