// The older reader's class moved into the built importer: ListState, moved out of DocumentConverter.BodyConverter.VmlShapes.cs (Cyledex.Documents.ObjectModel's older
// reader, not in the build) under the names the importer's list lookup (GetList) uses.

internal sealed partial class DocumentImporter
{
    /// <summary>
    /// Identifies a numbered list by its abstract and instance numbers.
    /// </summary>
    private sealed class NumberingFilter
    {
        public int targetAbstractNumberId;
        public int targetNumberId;

        public bool MatchesNumberId(DocumentFormat.OpenXml.Wordprocessing.NumberingInstance instance)
        {
            // An instance without a number id never matches.
            return instance.NumberID != null && instance.NumberID.HasValue && instance.NumberID.Value == targetNumberId;
        }

        public bool MatchesAbstractNumberId(DocumentFormat.OpenXml.Wordprocessing.AbstractNum abstractNum)
        {
            // An abstract numbering without an id never matches.
            return abstractNum.AbstractNumberId != null && abstractNum.AbstractNumberId.HasValue && abstractNum.AbstractNumberId.Value == targetAbstractNumberId;
        }
    }
}
