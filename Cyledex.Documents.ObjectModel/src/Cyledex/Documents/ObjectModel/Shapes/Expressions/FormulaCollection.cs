namespace Cyledex.Documents.ObjectModel.Shapes.Expressions
{
    /// <summary>
    /// Represents a collection of formulas. Every key should be unique.
    /// </summary>
    public class FormulaCollection : CollectionBase<Formula>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaCollection"/> class.
        /// </summary>
        public FormulaCollection()
        {
        }

        /// <summary>
        /// Formulas are matched by Name using ordinal string equality, and two null names match
        /// each other. The first match is replaced in place and keeps its position; with no match,
        /// the formula is appended.
        /// </summary>
        internal void AddOrReplace(Formula value)
        {
            for(int i = 0; i < Count;i++)
            {
                if(value.Name == this[i].Name)
                {
                    this[i] = value;
                    return;
                }
            }
            Add(value);
        }
    }
}
