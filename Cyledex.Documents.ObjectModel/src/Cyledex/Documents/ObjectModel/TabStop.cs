namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Structure representing a tab stop.
    /// </summary>
    public struct TabStop
    {
        /// <summary>
        /// A <see cref="TabStop"/> struct initialization method.
        /// </summary>
        /// <param name="position">Tab stop position.</param>
        /// <param name="alignment">Tab stop alignment.</param>
        /// <param name="leader">Tab stop leader.</param>
        public TabStop(Length position, TabStopAlignment alignment, TabStopLeader leader)
        {
            // Nothing is validated here. Position, alignment and leader are stored as given.
            _position = position;
            _alignment = alignment;
            _leader = leader;
        }

        /// <summary>
        /// Gets the tab stop position.
        /// </summary>
        public Length Position
        {
            get { return _position; }
        }

        /// <summary>
        /// Gets the tab stop alignment.
        /// </summary>
        public TabStopAlignment Alignment
        {
            get { return _alignment; }
        }

        /// <summary>
        /// Gets the tab stop leader.
        /// </summary>
        public TabStopLeader Leader
        {
            get { return _leader; }
        }

        /// <summary>
        /// The fields are readonly, so a tab stop cannot change after it is built. To change one,
        /// replace it with a new TabStop.
        /// </summary>
        private readonly Length _position;
        private readonly TabStopAlignment _alignment;
        private readonly TabStopLeader _leader;
    }
}
