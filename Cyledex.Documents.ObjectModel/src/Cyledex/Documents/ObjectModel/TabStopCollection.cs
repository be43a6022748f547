namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a collection of tab stops.
    /// </summary>
    public class TabStopCollection : DocumentValueCollection<TabStop>
    {
    }
}
