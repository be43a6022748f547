/*
 * Describes one property for formatting: its name, type, owner type, kind, default value, default
 * value factory and setter, the last two as untyped Delegate values.
 */
using System;
using Cyledex.Documents.ObjectModel;

internal interface FormatContext
{
    string GetPropertyName();
    Type GetPropertyType();
    Type GetOwnerType();
    Cyledex.Documents.ObjectModel.PropertyKind GetKind();
    object GetDefaultValue();
    Delegate GetDefaultValueFactory();
    Delegate GetSetter();
}
