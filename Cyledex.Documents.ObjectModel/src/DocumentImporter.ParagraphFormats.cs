// The older reader's members moved into the built importer: the paragraphFormats list (DocumentConverter.cs) and
// ReadTabStop (DocumentConverter.ParagraphAndTableFormats.cs), moved out of the older reader in Cyledex.Documents.ObjectModel (not in the build) under the names the
// importer's callers use.
using System.Collections.Generic;
using DocumentFormat.OpenXml.Wordprocessing;

using Cyledex.Documents.ObjectModel;

internal sealed partial class DocumentImporter
{
    private List<ParagraphFormat> _paragraphFormats = new List<ParagraphFormat>();

    private Cyledex.Documents.ObjectModel.TabStop? CreateTabStop(DocumentFormat.OpenXml.Wordprocessing.TabStop tab)
    {
        // A tab stop without a val attribute is treated as a left-aligned stop.
        TabStopValues val = tab.Val != null && tab.Val.HasValue ? tab.Val.Value : TabStopValues.Left;
        TabStopAlignment alignment;

        switch (val)
        {
            case var _ when val == TabStopValues.Left:
                alignment = TabStopAlignment.Left;
                break;
            case var _ when val == TabStopValues.Right:
                alignment = TabStopAlignment.Right;
                break;
            case var _ when val == TabStopValues.Center:
                alignment = TabStopAlignment.Center;
                break;
            case var _ when val == TabStopValues.Decimal:
                alignment = TabStopAlignment.Decimal;
                break;
            case var _ when val == TabStopValues.Clear: //the tab is explicitly removed
                return null;
            case var _ when val == TabStopValues.Bar: // a bar is always drawn at this tab stop, without shifting any text
                alignment = TabStopAlignment.Bar;
                break;
            case var _ when val == TabStopValues.Number: // this tab serves for numbering, and thus no text is dependent on it
                alignment = TabStopAlignment.List;
                break;
            default:
                alignment = TabStopAlignment.Left;
                break;
        }

        Length position;
        if (tab.Position != null && tab.Position.HasValue)
        {
            position = Length.FromTwips(tab.Position.Value);
        }
        else
        {
            // A tab stop without a position is placed at zero.
            position = Length.FromTwips(0);
        }

        TabStopLeader tabStopLeader;
        TabStopLeaderCharValues tabStopLeaderCharValues = tab.Leader != null && tab.Leader.HasValue ? tab.Leader.Value : TabStopLeaderCharValues.None;
        switch (tabStopLeaderCharValues)
        {
            case var _ when tabStopLeaderCharValues == TabStopLeaderCharValues.Dot:
            case var _ when tabStopLeaderCharValues == TabStopLeaderCharValues.MiddleDot:
                // Middle dots are drawn as ordinary dots, and heavy leaders as hyphens, because
                // the model has no separate kinds for them.
                tabStopLeader = TabStopLeader.Dot;
                break;
            case var _ when tabStopLeaderCharValues == TabStopLeaderCharValues.Hyphen:
            case var _ when tabStopLeaderCharValues == TabStopLeaderCharValues.Heavy:
                tabStopLeader = TabStopLeader.Hyphen;
                break;
            case var _ when tabStopLeaderCharValues == TabStopLeaderCharValues.Underscore:
                tabStopLeader = TabStopLeader.Underscore;
                break;
            case var _ when tabStopLeaderCharValues == TabStopLeaderCharValues.None:
            default:
                tabStopLeader = TabStopLeader.None;
                break;
        }

        return new Cyledex.Documents.ObjectModel.TabStop(position, alignment, tabStopLeader);
    }
}
