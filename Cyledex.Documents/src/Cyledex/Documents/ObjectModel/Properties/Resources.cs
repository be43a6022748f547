using System.Globalization;
using System.Resources;

// Written for this build: the message classes the object model, the writer and the importer read
// (Resources, Strings, OomResources, Localizer, and ResourceStrings' messages by name). All read the
// one table Resources.resx beside this file; the keys are the ones the code uses and the texts were
// written for this build.
namespace Cyledex.Documents.ObjectModel.Properties
{
    internal static class MessageTable
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("Cyledex.Documents.Properties.Resources", typeof(MessageTable).Assembly);
                return resourceManager;
            }
        }

        internal static string Get(string name)
        {
            return ResourceManager.GetString(name, CultureInfo.CurrentUICulture) ?? name;
        }
    }

    internal static class Resources
    {
        internal static string ValueNotEmptyError => MessageTable.Get(nameof(ValueNotEmptyError));
        internal static string Exception_SpecialCharacterTypeBreakElementsAreNotSupportedInStory => MessageTable.Get(nameof(Exception_SpecialCharacterTypeBreakElementsAreNotSupportedInStory));
        internal static string Exception_StyleWithNameAlreadyExists => MessageTable.Get(nameof(Exception_StyleWithNameAlreadyExists));
        internal static string Exception_UseAlignmentOnlyIfPositionedAligned => MessageTable.Get(nameof(Exception_UseAlignmentOnlyIfPositionedAligned));
        internal static string OM_DocumentStyleToStringFormatStruct => MessageTable.Get(nameof(OM_DocumentStyleToStringFormatStruct));
        internal static string OM_DocumentStyleNewNameSuffix => MessageTable.Get(nameof(OM_DocumentStyleNewNameSuffix));
        internal static string OM_DocumentStyleNewNameNumberOpeningBracket => MessageTable.Get(nameof(OM_DocumentStyleNewNameNumberOpeningBracket));
        internal static string OM_DocumentStyleNewNameNumberClosingBracket => MessageTable.Get(nameof(OM_DocumentStyleNewNameNumberClosingBracket));
    }

    internal static class Strings
    {
        internal static string NotApplicableTo_ => MessageTable.Get(nameof(NotApplicableTo_));
        internal static string ThePropertyCannotBeUsedUnlessTheSectionBreakIsAParentOfAnotherBody => MessageTable.Get(nameof(ThePropertyCannotBeUsedUnlessTheSectionBreakIsAParentOfAnotherBody));

        internal static class Writers
        {
            internal static string UnexpectedEnumValue => MessageTable.Get("Writers_UnexpectedEnumValue");
            internal static string BrushTypeNotSupported => MessageTable.Get("Writers_BrushTypeNotSupported");
        }
    }

    internal static class OomResources
    {
        internal static string OoxmlWriter_Write_DuplicateBookmarkStart => MessageTable.Get(nameof(OoxmlWriter_Write_DuplicateBookmarkStart));
        internal static string OoxmlWriter_Write_BookmarkEndWithNoStart => MessageTable.Get(nameof(OoxmlWriter_Write_BookmarkEndWithNoStart));
        internal static string OoxmlWriter_Write_UnrecognizedFieldType => MessageTable.Get(nameof(OoxmlWriter_Write_UnrecognizedFieldType));
        internal static string OoxmlWriter_Write_UnrecognizedFormFieldType => MessageTable.Get(nameof(OoxmlWriter_Write_UnrecognizedFormFieldType));
        internal static string OoxmlWriter_Write_EnumValueNotHandled => MessageTable.Get(nameof(OoxmlWriter_Write_EnumValueNotHandled));
        internal static string OoxmlManager_WriteTableRow_MergedVCells => MessageTable.Get(nameof(OoxmlManager_WriteTableRow_MergedVCells));
    }

    internal static class Localizer
    {
        internal static string NoMatchingBookmarkEndFound => MessageTable.Get(nameof(NoMatchingBookmarkEndFound));
        internal static string NoMatchingBookmarkStartFound => MessageTable.Get(nameof(NoMatchingBookmarkStartFound));
    }
}
