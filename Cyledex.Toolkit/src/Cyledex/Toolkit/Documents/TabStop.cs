using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A tab stop of a paragraph; a clearing stop removes an inherited stop at the same position.
    /// </summary>
    [ComVisible(true)]
    public struct TabStop
    {
        public TabStop(Length position, TabStopAlignment alignment, TabStopLeader leader)
            : this(position, alignment, leader, false)
        {
        }

        public TabStop(Length position, TabStopAlignment alignment, TabStopLeader leader, bool clearsTabStop)
        {
            Position = position;
            Alignment = alignment;
            Leader = leader;
            ClearsTabStop = clearsTabStop;
        }

        public Length Position { get; }

        public TabStopAlignment Alignment { get; }

        public TabStopLeader Leader { get; }

        public bool ClearsTabStop { get; }
    }
}
