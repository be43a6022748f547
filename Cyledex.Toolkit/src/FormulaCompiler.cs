/// <summary>
/// Holds several independent helpers, and the largest is a compiler for shape formulas. That
/// compiler turns a shape's ordered list of named formulas into trees of nodes and evaluates any
/// named formula on demand, reading built-in variables from a FormulaBase context. The other types
/// are smaller pieces: a base for byte-luminance matrices with a text dump, a read-only one-element
/// list, enum-to-value mappers, a glyph lookup table read from binary data, a pagination canvas for
/// a document section, and a few data carriers. Apart from the formula compiler's
/// compile-then-evaluate order, they share no state.
/// </summary>
internal abstract class MatrixBase
{
    private int width;


    private int height;


    /// <summary>
    /// Returns the luminance bytes of row y. ToString passes a buffer of Width bytes and keeps
    /// whichever array comes back, so an implementation may fill the given buffer or return another
    /// array.
    /// </summary>
    public abstract byte[] FillRow(int y, byte[] row);


    public abstract byte[] GetMatrix();


    protected MatrixBase(int width, int height)
    {
        this.width = width;
        this.height = height;
    }


    public virtual int Width()
    {
        return this.width;
    }


    /// <summary>
    /// The setter is protected, so after construction only subclasses can change the reported
    /// width; ToString sizes its buffers from these fields on each call.
    /// </summary>
    protected virtual void SetWidth(int value)
    {
        this.width = value;
    }


    public virtual int Height()
    {
        return this.height;
    }


    protected virtual void SetHeight(int value)
    {
        this.height = value;
    }


    /// <summary>
    /// The capability queries in this base class report false, and Crop, Rotate, Flip and Scale
    /// throw NotSupportedException. A subclass must override both the query and the operation to
    /// offer a feature, and callers should check the query first.
    /// </summary>
    public virtual bool IsMirrored()
    {
        return false;
    }


    public virtual MatrixBase Crop(int left, int top, int cropWidth, int cropHeight)
    {
        throw new System.NotSupportedException(ResourceStrings2.DecodeString(1197403073));
    }


    public virtual bool IsRotated()
    {
        return false;
    }


    public virtual MatrixBase Rotate()
    {
        throw new System.NotSupportedException(ResourceStrings2.DecodeString(1197402888));
    }


    public virtual MatrixBase Flip()
    {
        throw new System.NotSupportedException(ResourceStrings2.DecodeString(1197402995));
    }


    public virtual bool IsComplete()
    {
        return false;
    }


    public virtual MatrixBase Scale()
    {
        throw new System.NotSupportedException(ResourceStrings2.DecodeString(1197402292));
    }


    /// <summary>
    /// Draws the matrix as text, one line per row, mapping each byte to one of four characters by
    /// brightness. For example, a 2x3 matrix with the bytes 10, 100, 150 in each row gives "#+."
    /// twice, each followed by a newline.
    /// </summary>
    public override string ToString()
    {
        int y;
        int x;
        char c;
        // One buffer sized to the width is handed to FillRow for every row, so rows do not each
        // allocate a new array when the subclass reuses it.
        byte[] row = new byte[this.width];
        // The capacity counts width characters plus one newline per row. For width 3 and height 2
        // that is 8 characters, so the builder never has to grow.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(this.height * (this.width + 1));
        for (y = 0; y < this.height; y++)
        {
            // The returned array replaces the buffer, because FillRow may hand back a different
            // array than the one passed in.
            row = this.FillRow(y, row);
            for (x = 0; x < this.width; x++)
            {
                // The mask turns the byte into an int from 0 to 255 before it is compared with the
                // brightness thresholds.
                int luminance = (int)(row[x] & 255);
                // Four equal bands of 64: values 0-63 give '#', 64-127 give '+', 128-191 give '.',
                // and 192-255 give a space, so darker cells print denser characters.
                if (luminance < 64)
                {
                    c = '#';
                }
                else
                {
                    if (luminance < 128)
                    {
                        c = '+';
                    }
                    else
                    {
                        if (luminance < 192)
                        {
                            c = '.';
                        }
                        else
                        {
                            c = ' ';
                        }
                    }
                }
                stringBuilder.Append(c);
            }
            stringBuilder.Append('\n');
        }
        return stringBuilder.ToString();
    }
}

/// <summary>
/// A fixed list that always holds one item and answers every generic and non-generic list,
/// collection and enumerable interface for it. Every member that would change the list throws
/// NotSupportedException.
/// </summary>
internal sealed class SingleItemList2<T> : System.Collections.IEnumerable, System.Collections.ICollection, System.Collections.IList, System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IReadOnlyCollection<T>, System.Collections.Generic.IReadOnlyList<T>, System.Collections.Generic.ICollection<T>, System.Collections.Generic.IList<T>
{
    private readonly T item;


    public SingleItemList2(T item)
    {
        this.item = item;
    }


    /// <summary>
    /// Each call returns a new enumerator, so separate loops over the same list do not share their
    /// position.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return new SingleItemList2<T>.Enumerator2(this.item);
    }


    int System.Collections.ICollection.Count
    {
        get
        {
            return 1;
        }
    }


    bool System.Collections.ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }


    /// <summary>
    /// The list itself serves as the sync root; it never changes, and IsSynchronized reports false.
    /// </summary>
    object System.Collections.ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }


    /// <summary>
    /// Writes only the one item at the given index. Array.SetValue's own checks reject an index out
    /// of range or an element type the array cannot hold.
    /// </summary>
    void System.Collections.ICollection.CopyTo(System.Array array, int index)
    {
        array.SetValue(this.item, index);
    }


    /// <summary>
    /// Only index 0 is valid; any other index throws IndexOutOfRangeException, and the setter
    /// always throws because the list is read-only.
    /// </summary>
    object System.Collections.IList.this[int index]
    {
        get
        {
            if (index != 0)
            {
                throw new System.IndexOutOfRangeException();
            }
            return this.item;
        }


        set
        {
            throw new System.NotSupportedException();
        }
    }


    bool System.Collections.IList.IsFixedSize
    {
        get
        {
            return true;
        }
    }


    bool System.Collections.IList.IsReadOnly
    {
        get
        {
            return true;
        }
    }


    int System.Collections.IList.Add(object value)
    {
        throw new System.NotSupportedException();
    }


    void System.Collections.IList.Clear()
    {
        throw new System.NotSupportedException();
    }


    /// <summary>
    /// The object is cast to T before the compare, so an argument of another type throws instead of
    /// returning false.
    /// </summary>
    bool System.Collections.IList.Contains(object value)
    {
        return System.Collections.Generic.EqualityComparer<T>.Default.Equals(this.item, (T)value);
    }


    /// <summary>
    /// Returns 0 when the value equals the item under the default comparer of T, and -1 otherwise;
    /// there is no other position to report.
    /// </summary>
    int System.Collections.IList.IndexOf(object value)
    {
        if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(this.item, (T)value))
        {
            return -1;
        }
        return 0;
    }


    void System.Collections.IList.Insert(int index, object value)
    {
        throw new System.NotSupportedException();
    }


    void System.Collections.IList.Remove(object value)
    {
        throw new System.NotSupportedException();
    }


    void System.Collections.IList.RemoveAt(int index)
    {
        throw new System.NotSupportedException();
    }


    System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
    {
        return new SingleItemList2<T>.Enumerator2(this.item);
    }


    int System.Collections.Generic.IReadOnlyCollection<T>.Count
    {
        get
        {
            return 1;
        }
    }


    T System.Collections.Generic.IReadOnlyList<T>.this[int index]
    {
        get
        {
            if (index != 0)
            {
                throw new System.IndexOutOfRangeException();
            }
            return this.item;
        }
    }


    int System.Collections.Generic.ICollection<T>.Count
    {
        get
        {
            return 1;
        }
    }


    bool System.Collections.Generic.ICollection<T>.IsReadOnly
    {
        get
        {
            return true;
        }
    }


    void System.Collections.Generic.ICollection<T>.Add(T value)
    {
        throw new System.NotSupportedException();
    }


    void System.Collections.Generic.ICollection<T>.Clear()
    {
        throw new System.NotSupportedException();
    }


    bool System.Collections.Generic.ICollection<T>.Contains(T value)
    {
        return System.Collections.Generic.EqualityComparer<T>.Default.Equals(this.item, value);
    }


    /// <summary>
    /// Stores the item in the single slot at arrayIndex; the array indexer does the range check.
    /// </summary>
    void System.Collections.Generic.ICollection<T>.CopyTo(T[] array, int arrayIndex)
    {
        array[arrayIndex] = this.item;
    }


    bool System.Collections.Generic.ICollection<T>.Remove(T value)
    {
        throw new System.NotSupportedException();
    }


    T System.Collections.Generic.IList<T>.this[int index]
    {
        get
        {
            if (index != 0)
            {
                throw new System.IndexOutOfRangeException();
            }
            return this.item;
        }


        set
        {
            throw new System.NotSupportedException();
        }
    }


    int System.Collections.Generic.IList<T>.IndexOf(T value)
    {
        if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(this.item, value))
        {
            return -1;
        }
        return 0;
    }


    void System.Collections.Generic.IList<T>.Insert(int index, T value)
    {
        throw new System.NotSupportedException();
    }


    void System.Collections.Generic.IList<T>.RemoveAt(int index)
    {
        throw new System.NotSupportedException();
    }


    /// <summary>
    /// Enumerator for the one item: it yields the item once after the first MoveNext and then
    /// reports the end.
    /// </summary>
    private sealed class Enumerator2 : System.IDisposable, System.Collections.IEnumerator, System.Collections.Generic.IEnumerator<T>
    {
        private readonly T item;


        /// <summary>
        /// False until the first MoveNext; this flag is the only state the enumerator keeps.
        /// </summary>
        private bool moved;


        public Enumerator2(T item)
        {
            this.item = item;
        }


        /// <summary>
        /// Current returns the item whatever the position, even before MoveNext or after the end.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.item;
            }
        }


        T System.Collections.Generic.IEnumerator<T>.Current
        {
            get
            {
                return this.item;
            }
        }


        /// <summary>
        /// The first call sets moved and returns true through the assignment; every later call
        /// returns false until Reset.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            if (!this.moved)
            {
                return this.moved = true;
            }
            return false;
        }


        /// <summary>
        /// Clearing the flag lets the same enumerator yield the item again.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            this.moved = false;
        }


        void System.IDisposable.Dispose()
        {
        }
    }
}

/// <summary>
/// Compiles the named formulas of a shape into node trees once, then evaluates any formula by name
/// against a FormulaBase context that supplies the built-in variables.
/// </summary>
internal sealed class FormulaCompiler
{
    /// <summary>
    /// Maps each formula name to its compiled root. Entries are added in list order and never
    /// removed; a repeated name replaces the older entry.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, FormulaCompiler.FormulaNode> formulas = new System.Collections.Generic.Dictionary<string, FormulaCompiler.FormulaNode>();


    public FormulaCompiler()
    {
    }


    /// <summary>
    /// The only path shown that fills the table: it builds an empty compiler and compiles the
    /// shape's formula list straight away.
    /// </summary>
    public static FormulaCompiler Create(Cyledex.Toolkit.Documents.Shapes.Shape shape)
    {
        FormulaCompiler result = new FormulaCompiler();
        result.Compile(shape.Formulas);
        return result;
    }


    /// <summary>
    /// Walks the formulas in order and builds one node each. An argument that names a formula is
    /// resolved at compile time, so a formula may refer only to built-in variables or to formulas
    /// earlier in the list; a forward reference throws.
    /// </summary>
    private void Compile(System.Collections.Generic.IList<Cyledex.Toolkit.Documents.Shapes.Expressions.Formula> formulaList)
    {
        for (int i = 0; i < formulaList.Count; i++)
        {
            Cyledex.Toolkit.Documents.Shapes.Expressions.Formula formula = formulaList[i];
            // All three arguments are compiled for every formula type. Absent ones become null,
            // and node types that take fewer operands get only the first one or two.
            FormulaCompiler.FormulaNode first = this.CompileArgument(formula.Argument1);
            FormulaCompiler.FormulaNode second = this.CompileArgument(formula.Argument2);
            FormulaCompiler.FormulaNode third = this.CompileArgument(formula.Argument3);
            FormulaCompiler.FormulaNode node = null;
            // The Mod type builds a node that returns the square root of the sum of the squares of
            // its three operands. Sin and Tan take two operands, and Abs, Sqrt and Value take one.
            switch (formula.Type)
            {
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Abs:
                    node = new FormulaCompiler.AbsNode(first);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.AddDivide:
                    node = new FormulaCompiler.AddDivideNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.AddSubtract:
                    node = new FormulaCompiler.AddSubtractNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.ArcTan:
                    node = new FormulaCompiler.ArcTanNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Cos:
                    node = new FormulaCompiler.CosNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.CosATang:
                    node = new FormulaCompiler.CosATangNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.IfElse:
                    node = new FormulaCompiler.IfElseNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Max:
                    node = new FormulaCompiler.MaxNode(first, second);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Min:
                    node = new FormulaCompiler.MinNode(first, second);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Mod:
                    node = new FormulaCompiler.VectorMagnitudeNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.MultiplyDivide:
                    node = new FormulaCompiler.MultiplyDivideNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Pin:
                    node = new FormulaCompiler.PinNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Sin:
                    node = new FormulaCompiler.SinNode(first, second);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.SinATang:
                    node = new FormulaCompiler.SinATangNode(first, second, third);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Sqrt:
                    node = new FormulaCompiler.SqrtNode(first);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Tan:
                    node = new FormulaCompiler.TanNode(first, second);
                    break;
                case Cyledex.Toolkit.Documents.Shapes.Expressions.FormulaType.Value:
                    node = new FormulaCompiler.ValueNode(first);
                    break;
                default:
                    // A formula type with no case here stops the whole compile with an exception,
                    // and the formulas already in the table stay.
                    throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197437751), formula.Type));
            }
            // Assigns through the indexer, so a repeated name overwrites the earlier node.
            // Formulas compiled before that keep their reference to the older node.
            this.formulas[formula.Name] = node;
        }
    }


    /// <summary>
    /// Turns one argument into a node: null for an absent argument, a constant for a literal, and a
    /// resolved node for a formula reference.
    /// </summary>
    private FormulaCompiler.FormulaNode CompileArgument(Cyledex.Toolkit.Documents.Shapes.Expressions.Argument argument)
    {
        if (argument.IsNone)
        {
            return null;
        }
        Cyledex.Toolkit.Documents.Shapes.Expressions.ArgumentKind kind = argument.Kind;
        if (kind != Cyledex.Toolkit.Documents.Shapes.Expressions.ArgumentKind.Literal)
        {
            if (kind == Cyledex.Toolkit.Documents.Shapes.Expressions.ArgumentKind.Formula)
            {
                return this.Resolve(argument.FormulaName);
            }
        }
        else
        {
            return new FormulaCompiler.ConstantNode(argument.LiteralValue);
        }
        // Only the literal and formula kinds are handled; any other kind throws with the kind in
        // the message.
        throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197437799), argument.Kind));
    }


    /// <summary>
    /// Built-in variable names are checked first, so a formula whose name matches a built-in can
    /// never be reached through a reference or through Evaluate. Other names must already be
    /// compiled, or the call throws with the name in the message.
    /// </summary>
    private FormulaCompiler.FormulaNode Resolve(string name)
    {
        // A new VariableNode is created on each lookup; its value is read from the context only
        // when the node is evaluated.
        FormulaCompiler.FormulaNode variable = this.CreateBuiltInVariable(name);
        if (variable != null)
        {
            return variable;
        }
        FormulaCompiler.FormulaNode result;
        if (!this.formulas.TryGetValue(name, out result))
        {
            throw new System.Exception(ResourceStrings2.DecodeString(1197437790) + name + ResourceStrings2.DecodeString(1197437097));
        }
        return result;
    }


    /// <summary>
    /// Recognizes built-in variable names by switching on length first and then comparing exactly.
    /// It returns null for a null name or any name not on the fixed lists, and Resolve then looks
    /// among the compiled formulas.
    /// </summary>
    private FormulaCompiler.FormulaNode CreateBuiltInVariable(string name)
    {
        if (name != null)
        {
            int length = name.Length;
            switch (length)
            {
                // One-letter built-ins are b, h, l, r, t and w; any other single character falls
                // through to null.
                case 1:
                    switch (name[0])
                    {
                        case 'b':
                        case 'h':
                        case 'l':
                        case 'r':
                        case 't':
                        case 'w':
                            return new FormulaCompiler.VariableNode(name);
                    }
                    break;
                // Names of two to five characters are compared, case-sensitively, with fixed names
                // from ResourceStrings2; lengths above five are never built-ins.
                case 2:
                    if (name == ResourceStrings2.DecodeString(1197437934))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437927))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437841))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    break;
                case 3:
                    if (name == ResourceStrings2.DecodeString(1197437685) || name == ResourceStrings2.DecodeString(1197437635) || name == ResourceStrings2.DecodeString(1197437657))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437655) || name == ResourceStrings2.DecodeString(1197437485))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437499) || name == ResourceStrings2.DecodeString(1197437489) || name == ResourceStrings2.DecodeString(1197437455))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437445) || name == ResourceStrings2.DecodeString(1197437459) || name == ResourceStrings2.DecodeString(1197437545))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    break;
                case 4:
                    if (name == ResourceStrings2.DecodeString(1197437543) || name == ResourceStrings2.DecodeString(1197437554))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437513) || name == ResourceStrings2.DecodeString(1197437508) || name == ResourceStrings2.DecodeString(1197437523) || name == ResourceStrings2.DecodeString(1197437870))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437861) || name == ResourceStrings2.DecodeString(1197437872))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437839))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437850))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    break;
                case 5:
                    if (name == ResourceStrings2.DecodeString(1197437948))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    if (name == ResourceStrings2.DecodeString(1197437896))
                    {
                        return new FormulaCompiler.VariableNode(name);
                    }
                    break;
            }
        }
        return null;
    }


    /// <summary>
    /// Resolves the name on every call and evaluates its whole tree. Nothing is cached, so a
    /// subformula shared by several formulas is recomputed each time it is reached.
    /// </summary>
    public double Evaluate(string name, FormulaBase context)
    {
        return this.Resolve(name).Evaluate(context);
    }


    /// <summary>
    /// Base for nodes with two operands; the operands are set once in the constructor and read
    /// through Left and Right.
    /// </summary>
    internal abstract class TwoOperandNode : FormulaCompiler.FormulaNode
    {
        private FormulaCompiler.FormulaNode left;


        private FormulaCompiler.FormulaNode right;


        public TwoOperandNode(FormulaCompiler.FormulaNode left, FormulaCompiler.FormulaNode right)
        {
            this.SetLeft(left);
            this.SetRight(right);
        }


        public FormulaCompiler.FormulaNode Left()
        {
            return this.left;
        }


        private void SetLeft(FormulaCompiler.FormulaNode value)
        {
            this.left = value;
        }


        public FormulaCompiler.FormulaNode Right()
        {
            return this.right;
        }


        private void SetRight(FormulaCompiler.FormulaNode value)
        {
            this.right = value;
        }
    }


    /// <summary>
    /// Built for the Mod formula type. Operands 3, 4 and 0 give sqrt(9 + 16 + 0) = 5.
    /// </summary>
    internal sealed class VectorMagnitudeNode : FormulaCompiler.TernaryNode
    {
        public VectorMagnitudeNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            double x = this.First().Evaluate(context);
            double y = this.Second().Evaluate(context);
            double z = this.Third().Evaluate(context);
            return System.Math.Sqrt(x * x + y * y + z * z);
        }
    }


    /// <summary>
    /// Scales the sine of an angle. The left operand is the multiplier and the right operand is the
    /// angle in the unit the factor below expects.
    /// </summary>
    internal sealed class SinNode : FormulaCompiler.TwoOperandNode
    {
        public SinNode(FormulaCompiler.FormulaNode left, FormulaCompiler.FormulaNode right) : base(left, right)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            double value = this.Left().Evaluate(context);
            double angle = this.Right().Evaluate(context);
            // The factor turns the angle into radians; it is the reciprocal of the factor in
            // ArcTanNode. For example, 5400000 times the factor is about 1.5708, so a value of 10
            // yields 10.
            return value * System.Math.Sin(angle * 2.9088820866572157E-07);
        }
    }


    /// <summary>
    /// Root type of every compiled node; evaluation is a recursive walk that passes the same
    /// context down the tree.
    /// </summary>
    internal abstract class FormulaNode
    {
        public abstract double Evaluate(FormulaBase context);


        protected FormulaNode()
        {
        }
    }


    internal sealed class ArcTanNode : FormulaCompiler.TernaryNode
    {
        public ArcTanNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Atan2 takes the second operand as y and the first as x, and the result in radians is
            // scaled back into the angle unit the Sin, Cos and Tan nodes read. First 1 and second
            // 1 give π/4 times the factor, about 2700000.
            return System.Math.Atan2(this.Second().Evaluate(context), this.First().Evaluate(context)) * 3437746.770784939;
        }
    }


    /// <summary>
    /// Base for one-operand nodes such as Abs, Sqrt and Value.
    /// </summary>
    internal abstract class UnaryNode : FormulaCompiler.FormulaNode
    {
        private FormulaCompiler.FormulaNode operand;


        public UnaryNode(FormulaCompiler.FormulaNode operand)
        {
            this.SetOperand(operand);
        }


        public FormulaCompiler.FormulaNode Operand()
        {
            return this.operand;
        }


        private void SetOperand(FormulaCompiler.FormulaNode value)
        {
            this.operand = value;
        }
    }


    internal sealed class AddDivideNode : FormulaCompiler.TernaryNode
    {
        public AddDivideNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Adds the first two operands and divides by the third, so 2, 4, 3 give 2. A third
            // operand of zero gives infinity or NaN under double arithmetic instead of an
            // exception.
            return (this.First().Evaluate(context) + this.Second().Evaluate(context)) / this.Third().Evaluate(context);
        }
    }


    internal sealed class CosNode : FormulaCompiler.TernaryNode
    {
        public CosNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Multiplies the first operand by the cosine of the second, converting the angle with
            // the same factor as SinNode. A first operand of 10 and an angle of 0 give 10.
            return this.First().Evaluate(context) * System.Math.Cos(this.Second().Evaluate(context) * 2.9088820866572157E-07);
        }
    }


    /// <summary>
    /// Base for three-operand nodes. Operands keep the positions of the formula's arguments, and
    /// any of them may be null when the formula left that argument out.
    /// </summary>
    internal abstract class TernaryNode : FormulaCompiler.FormulaNode
    {
        private FormulaCompiler.FormulaNode first;


        private FormulaCompiler.FormulaNode second;


        private FormulaCompiler.FormulaNode third;


        public TernaryNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third)
        {
            this.SetFirst(first);
            this.SetSecond(second);
            this.SetThird(third);
        }


        public FormulaCompiler.FormulaNode First()
        {
            return this.first;
        }


        private void SetFirst(FormulaCompiler.FormulaNode value)
        {
            this.first = value;
        }


        public FormulaCompiler.FormulaNode Second()
        {
            return this.second;
        }


        private void SetSecond(FormulaCompiler.FormulaNode value)
        {
            this.second = value;
        }


        public FormulaCompiler.FormulaNode Third()
        {
            return this.third;
        }


        private void SetThird(FormulaCompiler.FormulaNode value)
        {
            this.third = value;
        }
    }


    internal sealed class SinATangNode : FormulaCompiler.TernaryNode
    {
        public SinATangNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            double value = this.First().Evaluate(context);
            double x = this.Second().Evaluate(context);
            double y = this.Third().Evaluate(context);
            // Atan2 takes y before x, so operands 10, 3, 4 give 10 times sin(atan2(4, 3)) = 10 ×
            // 0.8 = 8. The angle stays in radians here, with no unit factor.
            return value * System.Math.Sin(System.Math.Atan2(y, x));
        }
    }


    internal sealed class PinNode : FormulaCompiler.TernaryNode
    {
        public PinNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        /// <summary>
        /// Clamps the second operand between the first (lower) and the third (upper). Lower is
        /// tested first, so 0, 15, 10 give 10, and when lower exceeds upper a value below lower
        /// returns lower.
        /// </summary>
        public override double Evaluate(FormulaBase context)
        {
            double lower = this.First().Evaluate(context);
            double value = this.Second().Evaluate(context);
            double upper = this.Third().Evaluate(context);
            if (value < lower)
            {
                return lower;
            }
            if (value > upper)
            {
                return upper;
            }
            return value;
        }
    }


    /// <summary>
    /// Leaf node for a built-in variable; only the name is stored, and the value comes from the
    /// context at each evaluation.
    /// </summary>
    internal sealed class VariableNode : FormulaCompiler.FormulaNode
    {
        private string name;


        public VariableNode(string name)
        {
            this.SetName(name);
        }


        public string Name()
        {
            return this.name;
        }


        private void SetName(string value)
        {
            this.name = value;
        }


        public override double Evaluate(FormulaBase context)
        {
            // The context decides the value, so the same compiled tree gives different results for
            // different contexts.
            return context.GetBuiltInVariableValue(this.Name());
        }
    }


    internal sealed class MultiplyDivideNode : FormulaCompiler.TernaryNode
    {
        public MultiplyDivideNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        /// <summary>
        /// Multiplies before dividing: 3, 4, 6 give 12 / 6 = 2. A zero divisor follows double rules
        /// and gives infinity or NaN.
        /// </summary>
        public override double Evaluate(FormulaBase context)
        {
            double x = this.First().Evaluate(context);
            double y = this.Second().Evaluate(context);
            double z = this.Third().Evaluate(context);
            return x * y / z;
        }
    }


    internal sealed class SqrtNode : FormulaCompiler.UnaryNode
    {
        public SqrtNode(FormulaCompiler.FormulaNode operand) : base(operand)
        {
        }


        /// <summary>
        /// Math.Sqrt returns NaN for a negative operand, and that NaN flows into any formula built
        /// on this one.
        /// </summary>
        public override double Evaluate(FormulaBase context)
        {
            return System.Math.Sqrt(this.Operand().Evaluate(context));
        }
    }


    /// <summary>
    /// Leaf node for a literal argument; it ignores the context and always returns the value it was
    /// built with.
    /// </summary>
    internal sealed class ConstantNode : FormulaCompiler.FormulaNode
    {
        private double value;


        public ConstantNode(double value)
        {
            this.SetValue(value);
        }


        public double Value()
        {
            return this.value;
        }


        private void SetValue(double newValue)
        {
            this.value = newValue;
        }


        public override double Evaluate(FormulaBase context)
        {
            return this.Value();
        }
    }


    internal sealed class IfElseNode : FormulaCompiler.TernaryNode
    {
        public IfElseNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // A first operand above zero picks the second operand; zero, negative and NaN pick the
            // third. Only the chosen branch is evaluated.
            if (!(this.First().Evaluate(context) > 0.0))
            {
                return this.Third().Evaluate(context);
            }
            return this.Second().Evaluate(context);
        }
    }


    internal sealed class TanNode : FormulaCompiler.TwoOperandNode
    {
        public TanNode(FormulaCompiler.FormulaNode left, FormulaCompiler.FormulaNode right) : base(left, right)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            double value = this.Left().Evaluate(context);
            double angle = this.Right().Evaluate(context);
            // Same angle conversion as SinNode. A value of 2 with an angle of 2700000 (about 0.785
            // radians) gives about 2.
            return value * System.Math.Tan(angle * 2.9088820866572157E-07);
        }
    }


    internal sealed class AddSubtractNode : FormulaCompiler.TernaryNode
    {
        public AddSubtractNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Evaluated left to right as (first + second) - third, so 5, 3, 2 give 6.
            return this.First().Evaluate(context) + this.Second().Evaluate(context) - this.Third().Evaluate(context);
        }
    }


    /// <summary>
    /// Passes its operand through unchanged, so a formula can simply name a literal, a built-in or
    /// another formula.
    /// </summary>
    internal sealed class ValueNode : FormulaCompiler.UnaryNode
    {
        public ValueNode(FormulaCompiler.FormulaNode operand) : base(operand)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            return this.Operand().Evaluate(context);
        }
    }


    internal sealed class MinNode : FormulaCompiler.TwoOperandNode
    {
        public MinNode(FormulaCompiler.FormulaNode left, FormulaCompiler.FormulaNode right) : base(left, right)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Both operands are evaluated for the compare, and then the chosen one is evaluated
            // again. Equal operands and NaN return the right operand.
            if (!(this.Left().Evaluate(context) < this.Right().Evaluate(context)))
            {
                return this.Right().Evaluate(context);
            }
            return this.Left().Evaluate(context);
        }
    }


    internal sealed class AbsNode : FormulaCompiler.UnaryNode
    {
        public AbsNode(FormulaCompiler.FormulaNode operand) : base(operand)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Built for the Abs formula type, which reads only the first argument.
            return System.Math.Abs(this.Operand().Evaluate(context));
        }
    }


    internal sealed class CosATangNode : FormulaCompiler.TernaryNode
    {
        public CosATangNode(FormulaCompiler.FormulaNode first, FormulaCompiler.FormulaNode second, FormulaCompiler.FormulaNode third) : base(first, second, third)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Atan2 takes the third operand as y and the second as x. Operands 10, 3, 4 give 10
            // times cos(atan2(4, 3)) = 10 × 0.6 = 6, with the angle in radians.
            return this.First().Evaluate(context) * System.Math.Cos(System.Math.Atan2(this.Third().Evaluate(context), this.Second().Evaluate(context)));
        }
    }


    internal sealed class MaxNode : FormulaCompiler.TwoOperandNode
    {
        public MaxNode(FormulaCompiler.FormulaNode left, FormulaCompiler.FormulaNode right) : base(left, right)
        {
        }


        public override double Evaluate(FormulaBase context)
        {
            // Both operands are evaluated for the compare, and then the chosen one is evaluated
            // again. Equal operands and NaN return the right operand.
            if (!(this.Left().Evaluate(context) > this.Right().Evaluate(context)))
            {
                return this.Right().Evaluate(context);
            }
            return this.Left().Evaluate(context);
        }
    }
}

/// <summary>
/// Gives the enum serialization base the text for each sort direction value.
/// </summary>
internal sealed class SortDirectionSerializer : Cyledex.Xml.EnumSerialization<SortDirectionSerializer, Cyledex.Toolkit.Reporting.Model.SortDirection>
{
    public SortDirectionSerializer()
    {
    }


    /// <summary>
    /// Only Ascending and Descending have text; any other value, including an undefined numeric
    /// one, throws InvalidValueException carrying that value.
    /// </summary>
    protected override string Map(Cyledex.Toolkit.Reporting.Model.SortDirection direction)
    {
        string result;
        if (direction != Cyledex.Toolkit.Reporting.Model.SortDirection.Ascending)
        {
            if (direction != Cyledex.Toolkit.Reporting.Model.SortDirection.Descending)
            {
                throw new Cyledex.InvalidValueException<Cyledex.Toolkit.Reporting.Model.SortDirection>(direction);
            }
            result = ResourceStrings2.DecodeString(1197256066);
        }
        else
        {
            result = ResourceStrings2.DecodeString(1197256083);
        }
        return result;
    }
}

internal static class ScriptingEngineFactory
{
    /// <summary>
    /// Returns the shared Instance of the factory for XPath or PowerFx. Any other language throws
    /// InvalidValueException, so callers never receive null.
    /// </summary>
    public static IBindingFactory Create(Cyledex.Toolkit.Reporting.Model.ScriptingLanguage language)
    {
        IBindingFactory result;
        switch (language)
        {
            case Cyledex.Toolkit.Reporting.Model.ScriptingLanguage.XPath:
                result = XPathBindingFactory.Instance;
                break;
            case Cyledex.Toolkit.Reporting.Model.ScriptingLanguage.PowerFx:
                result = ModelElementFactory.Instance;
                break;
            default:
                throw new Cyledex.InvalidValueException<Cyledex.Toolkit.Reporting.Model.ScriptingLanguage>(language);
        }
        return result;
    }
}

/// <summary>
/// Base for result providers built from a binding. The binding is set once in the constructor and
/// exposed through Binding for subclasses and the assembly.
/// </summary>
internal abstract class BindingResultProvider : Cyledex.Toolkit.Reporting.Model.ResultProvider
{
    private Cyledex.Toolkit.Reporting.Model.IBinding binding;


    public BindingResultProvider(Cyledex.Toolkit.Reporting.Model.IBinding binding)
    {
        this.SetBinding(binding);
    }


    internal Cyledex.Toolkit.Reporting.Model.IBinding Binding()
    {
        return this.binding;
    }


    private void SetBinding(Cyledex.Toolkit.Reporting.Model.IBinding value)
    {
        this.binding = value;
    }


    /// <summary>
    /// Formats the binding into a fixed message, relying on the binding's own string form.
    /// </summary>
    public override string ToString()
    {
        return string.Format(ResourceStrings2.DecodeString(1197271026), this.Binding());
    }
}

/// <summary>
/// Assembly-level key/value pair; AllowMultiple is false, so an assembly can carry only one.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = false)]
internal sealed class MetadataAttribute : System.Attribute
{
    private string key;


    private string value;


    public MetadataAttribute()
    {
    }


    public string Key
    {
        get
        {
            return this.key;
        }
        set
        {
            this.key = value;
        }
    }


    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}

/// <summary>
/// Exception carrying only a message, with no inner exception.
/// </summary>
internal sealed class ReaderException : System.Exception
{
    public ReaderException(string message) : base(message)
    {
    }
}

internal static class XmlNames8
{
    /// <summary>
    /// Static initializers run in textual order, so this namespace must stay above XmlRootName,
    /// which is built from it.
    /// </summary>
    public static readonly System.Xml.Linq.XNamespace XmlNamespace = ResourceStrings2.DecodeString(1197129003);


    public static readonly System.Xml.Linq.XName XmlRootName = XmlNames8.XmlNamespace + ResourceStrings2.DecodeString(1197406092);
}

internal static class BarcodeSymbologyExtensions
{
    /// <summary>
    /// Maps the three GS1 symbologies to their barcode types. Any other symbology throws
    /// ArgumentException with the value in the message.
    /// </summary>
    internal static Gs1BarcodeType ToBarcodeType(this Cyledex.Toolkit.Reporting.Model.BarcodeSymbology symbology)
    {
        Gs1BarcodeType result;
        switch (symbology)
        {
            case Cyledex.Toolkit.Reporting.Model.BarcodeSymbology.Gs1Code128:
                result = Gs1BarcodeType.Code128;
                break;
            case Cyledex.Toolkit.Reporting.Model.BarcodeSymbology.Gs1DataMatrix:
                result = Gs1BarcodeType.DataMatrix;
                break;
            case Cyledex.Toolkit.Reporting.Model.BarcodeSymbology.Gs1QrCode:
                result = Gs1BarcodeType.QrCode;
                break;
            default:
                throw new System.ArgumentException(string.Format(ResourceStrings2.DecodeString(1197269822), symbology));
        }
        return result;
    }
}

/// <summary>
/// Character-to-glyph table read from binary data as ranges of codes, each range mapping its codes
/// to consecutive glyph indices.
/// </summary>
internal sealed class CharacterMapTable : BinaryRecord2
{
    private ushort format;


    private uint length;


    private uint language;


    private uint segmentCount;


    private CharacterMapTable.Segment[] segments;


    /// <summary>
    /// Parses straight away, so a constructed table is always populated or the constructor has
    /// thrown.
    /// </summary>
    public CharacterMapTable(RecordSource source, BinaryDataReader reader) : base(source, ResourceStrings2.DecodeString(1197440424))
    {
        this.Read(reader);
    }


    /// <summary>
    /// Reads a 16-bit format, skips one 16-bit field, then reads the 32-bit length, language and
    /// segment count, followed by that many triples of start code, end code and first glyph.
    /// </summary>
    internal void Read(BinaryDataReader reader)
    {
        try
        {
            CharacterMapTable.Segment segment;
            this.format = reader.ReadUInt16();
            // This field is read only to move the reader forward; its value is not kept.
            reader.ReadUInt16();
            this.length = reader.ReadUInt32();
            this.language = reader.ReadUInt32();
            this.segmentCount = reader.ReadUInt32();
            System.Collections.Generic.List<CharacterMapTable.Segment> segmentList = new System.Collections.Generic.List<CharacterMapTable.Segment>();
            // The count comes from the data, so the list grows one segment per triple until the
            // count or the input runs out.
            for (uint i = 0; i < this.segmentCount; i++)
            {
                segment = default(CharacterMapTable.Segment);
                segment.startCode = reader.ReadUInt32();
                segment.endCode = reader.ReadUInt32();
                segment.startGlyph = reader.ReadUInt32();
                segmentList.Add(segment);
            }
            this.segments = segmentList.ToArray();
        }
        catch (System.Exception ex)
        {
            // Any failure while reading, such as running out of data, is rethrown as
            // InvalidOperationException with the original as the inner exception.
            throw new System.InvalidOperationException(ErrorMessages.InvalidTableData(), ex);
        }
    }


    /// <summary>
    /// Finds the first segment whose end code is at least the code, so it relies on segments sorted
    /// by end code. Returns -1 when no segment reaches the code or the code falls in a gap before
    /// that segment's start.
    /// </summary>
    public int GetGlyphIndex(int code)
    {
        int index = 0;
        // The casts widen both sides to long, so a negative code compares correctly with the
        // unsigned fields instead of wrapping.
        while ((long)index < (long)((ulong)this.segmentCount))
        {
            if (code <= (long)((ulong)this.segments[index].endCode))
            {
                break;
            }
            index++;
        }
        // The scan ran past every segment, meaning the code is above the last end code.
        if (index == this.segments.Length)
        {
            return -1;
        }
        // The code lies in a gap below this segment's start. A negative code always ends up here,
        // since start codes cannot be negative.
        if (code < (long)((ulong)this.segments[index].startCode))
        {
            return -1;
        }
        // Offsets from the segment's first glyph. With start 65, end 90 and glyph 3, code 67 gives
        // 3 + (67 - 65) = 5.
        return (int)this.segments[index].startGlyph + (code - (int)this.segments[index].startCode);
    }


    /// <summary>
    /// One range of codes; the first glyph belongs to the start code and rises by one for each
    /// later code.
    /// </summary>
    private struct Segment
    {
        public uint startCode;


        public uint endCode;


        public uint startGlyph;
    }
}

/// <summary>
/// Body-scope canvas for one section on one page, tracking the page's index and count and whether
/// it is the last page.
/// </summary>
internal sealed class SectionCanvas2 : Cyledex.Toolkit.Documents.Pagination.Canvas
{
    private Cyledex.Toolkit.Documents.Section section;


    private int pageIndex;


    private int pageCount;


    /// <summary>
    /// Not set by the constructor; it stays false until SetIsLastPage is called.
    /// </summary>
    private bool isLastPage;


    /// <summary>
    /// Always registers with BreakScope.Body; the section and page numbers are stored as given,
    /// without checks.
    /// </summary>
    internal SectionCanvas2(ProviderHost host, System.Collections.Generic.LinkedList<Cyledex.Toolkit.Documents.Pagination.Canvas> siblings, Cyledex.Toolkit.Documents.Pagination.Canvas parent, double left, double top, double width, double height, double maxHeight, Cyledex.Toolkit.Documents.Section section, int pageIndex, int pageCount) : base(host, siblings, parent, BreakScope.Body, left, top, width, height, maxHeight)
    {
        this.SetSection(section);
        this.SetPageIndex(pageIndex);
        this.SetPageCount(pageCount);
    }


    public Cyledex.Toolkit.Documents.Section Section()
    {
        return this.section;
    }


    private void SetSection(Cyledex.Toolkit.Documents.Section value)
    {
        this.section = value;
    }


    public int PageIndex()
    {
        return this.pageIndex;
    }


    private void SetPageIndex(int value)
    {
        this.pageIndex = value;
    }


    public int PageCount()
    {
        return this.pageCount;
    }


    private void SetPageCount(int value)
    {
        this.pageCount = value;
    }


    public bool IsLastPage()
    {
        return this.isLastPage;
    }


    public void SetIsLastPage(bool value)
    {
        this.isLastPage = value;
    }


    /// <summary>
    /// True when this canvas is at the head of its page's child canvas list. It needs PageCanvas to
    /// be set and that list to be non-empty.
    /// </summary>
    public bool IsFirst()
    {
        return this.PageCanvas.ChildCanvases.First.Value == this;
    }


    /// <summary>
    /// Sets the height limit on this canvas and every child, then drops every canvas that follows
    /// this one on the page.
    /// </summary>
    public void ApplyMaxHeight(double maxHeight)
    {
        base.MaxHeight = maxHeight;
        // Each child is cast to ChildCanvas, so a child of any other canvas type throws
        // InvalidCastException here.
        foreach (Cyledex.Toolkit.Documents.Pagination.Canvas canvas in this.ChildCanvases)
        {
            ((ChildCanvas)canvas).MaxHeight = maxHeight;
        }
        // Find needs this canvas to be in the page's child list; the loop removes the next node
        // until this one is last.
        System.Collections.Generic.LinkedListNode<Cyledex.Toolkit.Documents.Pagination.Canvas> linkedListNode = this.PageCanvas.ChildCanvases.Find(this);
        while (linkedListNode.Next != null)
        {
            this.PageCanvas.ChildCanvases.Remove(linkedListNode.Next);
        }
    }


    /// <summary>
    /// Shrinks this canvas and its children to the tallest child's content height and removes the
    /// canvases after it on the page, as ApplyMaxHeight does.
    /// </summary>
    public void FitHeightToContent()
    {
        double contentHeight = 0.0;
        // Starts from 0, so with no children the limit becomes 0. Children of 120 and 80 give a
        // limit of 120.
        foreach (ChildCanvas childCanvas in this.ChildCanvases)
        {
            if (contentHeight < childCanvas.ContentHeight)
            {
                contentHeight = childCanvas.ContentHeight;
            }
        }
        base.MaxHeight = contentHeight;
        foreach (Cyledex.Toolkit.Documents.Pagination.Canvas canvas in this.ChildCanvases)
        {
            ((ChildCanvas)canvas).MaxHeight = contentHeight;
        }
        System.Collections.Generic.LinkedListNode<Cyledex.Toolkit.Documents.Pagination.Canvas> linkedListNode = this.PageCanvas.ChildCanvases.Find(this);
        while (linkedListNode.Next != null)
        {
            this.PageCanvas.ChildCanvases.Remove(linkedListNode.Next);
        }
    }


    /// <summary>
    /// Describes the canvas through its page. When the page holds more than one child canvas, it
    /// adds this canvas's position on the page and the section's index in its document.
    /// </summary>
    public override string ToString()
    {
        string result;
        if (base.PageCanvas != null)
        {
            System.Collections.Generic.List<Cyledex.Toolkit.Documents.Pagination.Canvas> list = System.Linq.Enumerable.ToList<Cyledex.Toolkit.Documents.Pagination.Canvas>(this.PageCanvas.ChildCanvases);
            // The position part is left empty for a page with a single child canvas, where it
            // would add nothing.
            string arg = (list.Count > 1) ? string.Format(ResourceStrings2.DecodeString(1197445191), list.IndexOf(this), this.Section().OwnerDocument.Sections.IndexOf(this.Section())) : string.Empty;
            result = string.Format(ResourceStrings2.DecodeString(1197445205), arg, base.PageCanvas.ToString());
        }
        else
        {
            result = ResourceStrings2.DecodeString(1197445560);
        }
        return result;
    }
}

/// <summary>
/// Event data for a page canvas and its section layout, with a flag for the final pass. All three
/// values are fixed at construction and can only be read afterwards.
/// </summary>
internal sealed class PageCanvasEventArgs : System.EventArgs
{
    private Cyledex.Toolkit.Documents.Pagination.PageCanvas canvas;


    private SectionCanvas layout;


    private bool isFinal;


    public PageCanvasEventArgs(Cyledex.Toolkit.Documents.Pagination.PageCanvas canvas, SectionCanvas layout, bool isFinal)
    {
        this.SetCanvas(canvas);
        this.SetLayout(layout);
        this.SetIsFinal(isFinal);
    }


    public Cyledex.Toolkit.Documents.Pagination.PageCanvas Canvas()
    {
        return this.canvas;
    }


    private void SetCanvas(Cyledex.Toolkit.Documents.Pagination.PageCanvas value)
    {
        this.canvas = value;
    }


    public SectionCanvas Layout()
    {
        return this.layout;
    }


    private void SetLayout(SectionCanvas value)
    {
        this.layout = value;
    }


    public bool IsFinal()
    {
        return this.isFinal;
    }


    private void SetIsFinal(bool value)
    {
        this.isFinal = value;
    }
}
