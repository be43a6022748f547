namespace Cyledex.CyledexTypeSystem
{
    /// <summary>
    /// Messages of the type system's converters and serializer.
    /// </summary>
    internal static class Strings
    {
        internal const string ErrTypeCannotBeConverted = "The .NET type '{0}' cannot be converted to a DTS type.";
        internal const string ErrSubtypeNameAlreadyPresent = "The .NET type '{0}' cannot be converted: a DTS type that is not a complex type already has its name.";
        internal const string ErrCannotAddPropertyToType = "The property '{0}' of the .NET type '{1}' cannot be added to the DTS type '{2}': its type '{3}' cannot be converted.";
        internal const string ErrEnumSeparator = "; ";
        internal const string ErrInvalidClrValue = "The .NET value cannot be converted: {0}";
        internal const string ErrCouldNotCreateDtsValueFromClrValue = "Could not create a DTS value from the .NET value: {0}";
        internal const string ErrCannotCreateGroupFromClrObject = "A DTS group cannot be created from a .NET object.";
        internal const string ErrUnhandledTypeKind = "Unhandled DTS type kind.";
        internal const string ErrCannotConvertElementFromList = "The list element type '{0}' cannot be converted to a DTS type.";
        internal const string ErrTypeCannotBeConvertedBecauseItDoesNotExist = "The .NET type '{0}' cannot be converted because no DTS type of that name exists.";
        internal const string ErrCannotConvertDTSValueToClrValue = "Only simple DTS values can be converted to .NET values.";
        internal const string ErrUnableToCreateValueFromDotNetProperty = "Unable to create the value of the field '{0}' of the DTS type '{1}' from the .NET property: {2}";
        internal const string TypeIsNotSupportedByThisStandardDefinition = "The simple type '{0}' is not supported by this standard definition.";
        internal const string UnknownTypeKind = "Unknown type kind '{0}'.";
        internal const string UnknownNodeName = "Unknown node name '{0}'.";
    }
}
