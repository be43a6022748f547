// Messages of the documents side (DOCX reader and writer, content controls, length parsing).

internal static partial class Strings
{
    internal const string TextMessageCharacterHasInvalidFontSizeValue = "The font size value '{0}' of a run is not valid.";
    internal const string TextMessageCharacterHasInvalidVerticalPositionValue = "The vertical position value '{0}' of a run is not valid.";
    internal const string IllegalRelativeAbsoluteLengthFormat = "'{0}' is not a valid length.";
    internal const string EnumValueIsNotSupportedExceptionDetails = "The value {1} of {0} is not supported.";
    internal const string SdtWrapperFirstChildMissing = "The content control has no {0} child to wrap.";
    internal const string SdtUnwrapperFirstParentMissing = "The content control has no {0} parent to unwrap into.";
    internal const string SdtSingleLevelInvalidOperation = "The operation is valid only for content controls of one level.";
    internal const string UnexpectedItemValue = "The value {0} {1} is not supported.";
    internal const string UnhandledCase = "The case is not handled.";
    internal const string DocumentPartUnhandled = "Images cannot be added to a part of type {0}.";
}
