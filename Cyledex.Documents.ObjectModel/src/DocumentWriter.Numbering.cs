/*
 * Converts the object model's list levels into Wordprocessing numbering levels and writes the
 * collected numbering definitions into the package. CreateLevel maps one ListLevel onto a W.Level,
 * property by property. AppendNumberingDefinitions takes the writer's shared abstractNums and
 * numberingInstances collections and places them in a new numbering part of mainDocumentPart.
 */
using System.Linq;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentWriter {
    private W.Level CreateLevel(ListLevel listLevel) {
        W.Level level = new W.Level();
        level.LevelIndex = (int)listLevel.Depth;
        if (listLevel.IsLegal) {
            level.IsLegalNumberingStyle = new W.IsLegalNumberingStyle();
        }
        if (listLevel.NumberCharacterFormat != null) {
            level.NumberingSymbolRunProperties = CreateNumberingSymbolRunProperties(listLevel.NumberCharacterFormat);
        }
        // Any alignment other than Right or Center is written as Left, so every level carries an
        // explicit justification.
        switch (listLevel.NumberAlignment) {
        case ListNumberAlignment.Right:
            level.LevelJustification = new W.LevelJustification { Val = W.LevelJustificationValues.Right };
            break;
        case ListNumberAlignment.Center:
            level.LevelJustification = new W.LevelJustification { Val = W.LevelJustificationValues.Center };
            break;
        default:
            level.LevelJustification = new W.LevelJustification { Val = W.LevelJustificationValues.Left };
            break;
        }
        // When NumberFormat is null or empty, no level text element is written.
        if (!string.IsNullOrEmpty(listLevel.NumberFormat)) {
            level.LevelText = new W.LevelText { Val = listLevel.NumberFormat };
        }
        switch (listLevel.NumberStyle) {
        case NumberStyle.Decimal:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.Decimal };
            break;
        case NumberStyle.DecimalZero:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.DecimalZero };
            break;
        case NumberStyle.LowerLetter:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.LowerLetter };
            break;
        case NumberStyle.LowerRoman:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.LowerRoman };
            break;
        case NumberStyle.None:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.None };
            break;
        case NumberStyle.UpperLetter:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.UpperLetter };
            break;
        case NumberStyle.UpperRoman:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.UpperRoman };
            break;
        // Any style not matched above, including unknown values, falls back to a bullet format.
        default:
            level.NumberingFormat = new W.NumberingFormat { Val = W.NumberFormatValues.Bullet };
            break;
        }
        if (listLevel.ParagraphFormat != null) {
            level.PreviousParagraphProperties = CreatePreviousParagraphProperties(listLevel.ParagraphFormat);
        }
        // With ListDepth.None the restart value is 0, so numbering never restarts. A lower level
        // gets an explicit 1-based restart level: for Depth 3 and RestartAfterLevel 0, 0 < 2
        // holds, so Val is 1. When RestartAfterLevel is Depth - 1 or deeper, no restart element is
        // written, which keeps the format's default.
        if (listLevel.RestartAfterLevel == ListDepth.None) {
            level.LevelRestart = new W.LevelRestart { Val = 0 };
        } else if ((int)listLevel.RestartAfterLevel < (int)listLevel.Depth - 1) {
            level.LevelRestart = new W.LevelRestart { Val = (int)listLevel.RestartAfterLevel + 1 };
        }
        level.StartNumberingValue = new W.StartNumberingValue { Val = listLevel.StartAt };
        // Trailing characters other than Space or Nothing get no suffix element, so the format's
        // default tab suffix applies.
        switch (listLevel.NumberTrailingCharacter) {
        case ListNumberTrailingCharacter.Space:
            level.LevelSuffix = new W.LevelSuffix { Val = W.LevelSuffixValues.Space };
            break;
        case ListNumberTrailingCharacter.Nothing:
            level.LevelSuffix = new W.LevelSuffix { Val = W.LevelSuffixValues.Nothing };
            break;
        }
        return level;
    }
    private void AppendNumberingDefinitions() {
        // No numbering part is created when there are no abstract definitions, even if instances
        // exist.
        if (abstractNums == null || abstractNums.Count == 0) {
            return;
        }
        mainDocumentPart.AddNewPart<NumberingDefinitionsPart>();
        mainDocumentPart.NumberingDefinitionsPart.Numbering = new W.Numbering();
        W.Numbering numbering = mainDocumentPart.NumberingDefinitionsPart.Numbering = new W.Numbering();
        // Abstract definitions are appended before the numbering instances because the numbering
        // schema requires that order.
        numbering.Append(abstractNums.Values.ToArray());
        numbering.Append(numberingInstances.Values.ToArray());
    }
}
