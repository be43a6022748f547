using Cyledex.Documents.ObjectModel.Shapes;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Represents the position of the table related to the context in which it is placed.
    /// </summary>
    public struct TablePosition
    {
        private bool isFloating;
        private HorizontalPosition horizontalPosition;
        private VerticalPosition verticalPosition;

        /// <summary>
        /// Gets a value specifying whether the table is floating.
        /// </summary>
        /// <value><see langword="true"/> if the table is floating; otherwise, <see langword="false"/>.</value>
        public bool IsFloating { get { return isFloating; } set { isFloating = value; } }

        /// <summary>
        /// Gets the horizontal position of the table.
        /// </summary>
        /// <value>A <see cref="HorizontalPosition"/> object specifying the horizontal position of the table.</value>
        public HorizontalPosition HorizontalPosition { get { return horizontalPosition; } set { horizontalPosition = value; } }

        /// <summary>
        /// Gets the vertical position of the table.
        /// </summary>
        /// <value>A <see cref="VerticalPosition"/> object specifying the vertical position of the table.</value>
        public VerticalPosition VerticalPosition { get { return verticalPosition; } set { verticalPosition = value; } }

        /// <summary>
        /// Because this is a struct, every call returns a copy of this value, so callers cannot
        /// change the shared instance.
        /// </summary>
        private static readonly TablePosition mainFlow = new TablePosition { IsFloating = false };
        /// <summary>
        /// Creates a table position that flows within the main text flow.
        /// </summary>
        /// <returns>A <see cref="TablePosition"/> that flows within the main text flow.</returns>
        public static TablePosition MainTextFlow()
        {
            return mainFlow;
        }

        /// <summary>
        /// Creates a floating table position.
        /// </summary>
        /// <param name="horizontalPosition">A <see cref="HorizontalPosition"/> object specifying the horizontal position of the table.</param>
        /// <param name="verticalPosition">A <see cref="VerticalPosition"/> object specifying the vertical position of the table.</param>
        /// <returns>A <see cref="TablePosition"/> object.</returns>
        public static TablePosition Floating(HorizontalPosition horizontalPosition, VerticalPosition verticalPosition)
        {
            // Only a floating position carries horizontal and vertical placement; the main-flow
            // position leaves both at their defaults.
            return new TablePosition { IsFloating = true, HorizontalPosition = horizontalPosition, VerticalPosition = verticalPosition };
        }

    }
}
