/// <summary>
/// Immutable column/row pair that compares by both components and combines them component by
/// component, with int.MaxValue in either component marking it as unbounded. Infinite, Zero and One
/// return preset pairs.
/// </summary>
internal readonly struct FormulaContext {
    private readonly int column;
    private readonly int row;

    public FormulaContext(int column, int row) {
        this.column = column;
        this.row = row;
    }

    public static FormulaContext Infinite() {
        return new FormulaContext(int.MaxValue, int.MaxValue);
    }

    public static FormulaContext Zero() {
        return new FormulaContext(0, 0);
    }

    public static FormulaContext One() {
        return new FormulaContext(1, 1);
    }

    public int GetColumn() {
        return column;
    }

    public int GetRow() {
        return row;
    }

    public override string ToString() {
        string columnText;
        // int.MaxValue is the value Infinite() sets, so it is shown as resource text rather than
        // digits; every other value, negatives included, prints as a number.
        if (GetColumn() != int.MaxValue) {
            columnText = GetColumn().ToString();
        } else {
            columnText = ResourceStrings2.GetString(1197438590);
        }

        string rowText;
        if (GetRow() != int.MaxValue) {
            rowText = GetRow().ToString();
        } else {
            rowText = ResourceStrings2.GetString(1197438590);
        }

        // Puts the two component texts between three fixed resource strings: prefix, separator and
        // suffix.
        return ResourceStrings2.GetString(1197406716) + columnText + ResourceStrings2.GetString(1197406652) + rowText + ResourceStrings2.GetString(1197406708);
    }

    public static FormulaContext operator +(FormulaContext left, FormulaContext right) {
        // Adds each component on its own, so (2, 3) + (1, 1) gives (3, 4); int.MaxValue gets no
        // special handling here.
        return new FormulaContext(left.GetColumn() + right.GetColumn(), left.GetRow() + right.GetRow());
    }

    public static FormulaContext operator -(FormulaContext left, FormulaContext right) {
        // Subtracts each component on its own, so (5, 4) - (1, 1) gives (4, 3).
        return new FormulaContext(left.GetColumn() - right.GetColumn(), left.GetRow() - right.GetRow());
    }

    public static bool operator ==(FormulaContext left, FormulaContext right) {
        return left.GetColumn() == right.GetColumn() && left.GetRow() == right.GetRow();
    }

    public static bool operator !=(FormulaContext left, FormulaContext right) {
        return !(left == right);
    }

    public override bool Equals(object obj) {
        FormulaContext other;
        // Any argument that is not a FormulaContext, null included, returns false before the
        // components are compared.
        if (obj is FormulaContext) {
            other = (FormulaContext)obj;
        } else {
            return false;
        }
        return this == other;
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }
}
