/// <summary>
/// Builds a tree of evaluation nodes from a shape's formula list and computes named formula values
/// from it. It also defines a small event-args holder that pairs a text object with a name, and an
/// exception type that carries a message and an inner exception. Create walks the formulas in list
/// order and turns each argument into one of three things: a constant, a built-in reference, or a
/// node built earlier. It stores each finished node under its formula's name in a shared
/// dictionary. EvaluateFormula resolves a name the same way and evaluates its node recursively,
/// handing one text measurer down to every reference leaf. Nodes cache nothing, so every evaluation
/// recomputes the whole subtree, and the angle operations use units in which 10800000 equals pi
/// radians.
/// </summary>
internal sealed class TextEditedEventArgs : System.EventArgs
{
  private Cyledex.Documents.ObjectModel.TextBase text;

  private string name;

  /// <summary>
  /// Both values are stored exactly as given, null included; the setters are private, so neither
  /// value can change after construction.
  /// </summary>
  public TextEditedEventArgs(Cyledex.Documents.ObjectModel.TextBase text, string name) {
    this.SetText(text); this.SetName(name);
  }

  public Cyledex.Documents.ObjectModel.TextBase GetText() {
    return text;
  }

  private void SetText(Cyledex.Documents.ObjectModel.TextBase value) {
    text=value;
  }

  public string GetName() {
    return name;
  }

  private void SetName(string value) {
    name=value;
  }
}

internal sealed class FormulaEvaluator
{
  /// <summary>
  /// Maps each formula name to its built node. Arguments are looked up here while the list is being
  /// built, so a formula must appear in the list after every formula it refers to. A repeated name
  /// overwrites the earlier entry, but nodes already built keep pointing at the old node.
  /// </summary>
  private System.Collections.Generic.Dictionary<string,FormulaEvaluator.Node> formulaNodes=new System.Collections.Generic.Dictionary<string,FormulaEvaluator.Node>();

  public FormulaEvaluator() {
  }

  /// <summary>
  /// The evaluator is returned only after every formula of the shape has been built; if any formula
  /// fails to build, the exception propagates and no evaluator is returned.
  /// </summary>
  public static FormulaEvaluator Create(Cyledex.Documents.ObjectModel.Shapes.Shape shape) {
    FormulaEvaluator @return=new FormulaEvaluator();
    @return.BuildFormulas(shape.Formulas);
    return @return;
  }

  private void BuildFormulas(System.Collections.Generic.IList<Cyledex.Documents.ObjectModel.Shapes.Expressions.Formula> formulas) {
    for(int i=0;
    i<formulas.Count;
    ++i) {
      Cyledex.Documents.ObjectModel.Shapes.Expressions.Formula formula=formulas[i];
      // All three arguments are resolved before the type is examined. Even arguments that the
      // chosen node does not keep, such as z for Max, must resolve, or the build throws.
      FormulaEvaluator.Node x=this.CreateArgumentNode(formula.Argument1);
      FormulaEvaluator.Node y=this.CreateArgumentNode(formula.Argument2);
      FormulaEvaluator.Node z=this.CreateArgumentNode(formula.Argument3);
      FormulaEvaluator.Node @return;
      // Each type selects a node class and decides how many of x, y and z it keeps. Abs, Sqrt and
      // Value keep only x; Max, Min, Sin and Tan keep x and y; every other listed type keeps all
      // three. Mod is built as a VectorLengthNode.
      switch(formula.Type) {
        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Abs: {
          @return=new FormulaEvaluator.AbsNode(x);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.AddDivide: {
          @return=new FormulaEvaluator.AddDivideNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.AddSubtract: {
          @return=new FormulaEvaluator.AddSubtractNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.ArcTan: {
          @return=new FormulaEvaluator.ArcTanNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Cos: {
          @return=new FormulaEvaluator.CosineNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.CosATang: {
          @return=new FormulaEvaluator.CosineArcTangentNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.IfElse: {
          @return=new FormulaEvaluator.IfElseNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Max: {
          @return=new FormulaEvaluator.MaxNode(x,y);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Min: {
          @return=new FormulaEvaluator.MinNode(x,y);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Mod: {
          @return=new FormulaEvaluator.VectorLengthNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.MultiplyDivide: {
          @return=new FormulaEvaluator.MultiplyDivideNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Pin: {
          @return=new FormulaEvaluator.PinNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Sin: {
          @return=new FormulaEvaluator.SineNode(x,y);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.SinATang: {
          @return=new FormulaEvaluator.SineArcTangentNode(x,y,z);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Sqrt: {
          @return=new FormulaEvaluator.SqrtNode(x);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Tan: {
          @return=new FormulaEvaluator.TangentNode(x,y);
          break;
        }

        case Cyledex.Documents.ObjectModel.Shapes.Expressions.FormulaType.Value: {
          @return=new FormulaEvaluator.ValueNode(x);
          break;
        }

        // An unrecognised type stops the whole build with an exception whose message includes the
        // type.
        default: {
          throw new System.Exception(string.Format(ResourceStrings.hwa(1626259690),formula.Type));
        }
      }
      // The indexer is used rather than Add, so a duplicate name replaces the earlier entry
      // instead of throwing.
      formulaNodes[formula.Name]=@return;
    }
  }

  private FormulaEvaluator.Node CreateArgumentNode(Cyledex.Documents.ObjectModel.Shapes.Expressions.Argument argument) {
    // A Formula argument with no name yields a null node rather than a lookup, and the owning node
    // then holds null in that slot.
    if(argument.Kind==Cyledex.Documents.ObjectModel.Shapes.Expressions.ArgumentKind.Formula && argument.FormulaName==null) {
      return null;
    }
    switch(argument.Kind) {
      case Cyledex.Documents.ObjectModel.Shapes.Expressions.ArgumentKind.Literal: {
        return new FormulaEvaluator.ConstantNode(argument.LiteralValue);
      }

      // Formula and Variable arguments take the same path. Both are treated as names, checked
      // first against the built-in references and then against formulas already built.
      case Cyledex.Documents.ObjectModel.Shapes.Expressions.ArgumentKind.Formula:
      case Cyledex.Documents.ObjectModel.Shapes.Expressions.ArgumentKind.Variable: {
        return this.ResolveFormula(argument.FormulaName);
      }
    }
    // This is reached only for an argument kind other than the three handled above.
    throw new System.Exception(string.Format(ResourceStrings.hwa(1626259674),argument.Kind));
  }

  /// <summary>
  /// Built-in names take precedence, so a user formula sharing a built-in's name is never returned
  /// from here. An unknown name throws, with the name placed between two message parts.
  /// </summary>
  private FormulaEvaluator.Node ResolveFormula(string formulaName) {
    FormulaEvaluator.Node @return=this.CreateBuiltInReference(formulaName);
    if(@return!=null) {
      return @return;
    }
    if(!formulaNodes.TryGetValue(formulaName,out @return)) {
      throw new System.Exception(ResourceStrings.hwa(1626259635)+formulaName+ResourceStrings.hwa(1626259588));
    }
    return @return;
  }

  /// <summary>
  /// Recognises a fixed set of built-in names by switching on the length and then on one character
  /// before doing a full string comparison. Only a match yields a new ReferenceNode; everything
  /// else, including null, falls through to return null.
  /// </summary>
  private FormulaEvaluator.Node CreateBuiltInReference(string name) {
    if(name!=null) {
      switch(name.Length) {
        // For a one-character name, each of the six letters listed matches directly with no string
        // comparison; any other single character is not a built-in.
        case 1:
        switch(name[0]) {
          case 'w':
          case 'h':
          case 'l':
          case 'r':
          case 'b':
          case 't': {
            return new FormulaEvaluator.ReferenceNode(name);
          }
        }
        break;
        case 2:
        switch(name[0]) {
          case 'v': {
            if(name==ResourceStrings.hwa(1626259532)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case 'h': {
            if(name==ResourceStrings.hwa(1626259523)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case 's': {
            if(name==ResourceStrings.hwa(1626259546)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }
        }
        break;
        // Three-character names are split on their last character, name[2], so each branch
        // compares only against names that end in that character.
        case 3:
        switch(name[2]) {
          case '2': {
            if(name==ResourceStrings.hwa(1626261288)||name==ResourceStrings.hwa(1626261310)||name==ResourceStrings.hwa(1626261300)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '3': {
            if(name==ResourceStrings.hwa(1626261258)||name==ResourceStrings.hwa(1626261248)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '4': {
            if(name==ResourceStrings.hwa(1626261270)||name==ResourceStrings.hwa(1626261484)||name==ResourceStrings.hwa(1626261474)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '8': {
            if(name==ResourceStrings.hwa(1626261496)||name==ResourceStrings.hwa(1626261454)||name==ResourceStrings.hwa(1626261444)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }
        }
        break;
        // Four-character names are split on their first character, and each branch then compares
        // against one to four exact strings.
        case 4:
        switch(name[0]) {
          case 'w': {
            if(name==ResourceStrings.hwa(1626261466)||name==ResourceStrings.hwa(1626261423)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '3': {
            if(name==ResourceStrings.hwa(1626261400)||name==ResourceStrings.hwa(1626259565)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '5': {
            if(name==ResourceStrings.hwa(1626259554)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '7': {
            if(name==ResourceStrings.hwa(1626259575)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case 's': {
            if(name==ResourceStrings.hwa(1626261412)||name==ResourceStrings.hwa(1626261433)||name==ResourceStrings.hwa(1626261390)||name==ResourceStrings.hwa(1626261379)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }
        }
        break;
        case 5:
        // Five-character names are split on name[3], their fourth character.
        switch(name[3]) {
          case '1': {
            if(name==ResourceStrings.hwa(1626259537)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }

          case '3': {
            if(name==ResourceStrings.hwa(1626259493)) {
              return new FormulaEvaluator.ReferenceNode(name);
            }
            break;
          }
        }
        break;
      }
    }
    return null;
  }

  /// <summary>
  /// The name is resolved the same way as an argument, so built-in names can also be evaluated
  /// directly. Each call walks the tree again and asks the measurer once for every reference leaf
  /// it reaches.
  /// </summary>
  public double EvaluateFormula(string formulaName,ITextMeasurer measurer) {
    return this.ResolveFormula(formulaName).Evaluate(measurer);
  }

  internal sealed class SineNode : FormulaEvaluator.BinaryNode
  {
    public SineNode(FormulaEvaluator.Node left,FormulaEvaluator.Node right) : base(left,right) {
    }

    /// <summary>
    /// Computes Left times the sine of Right, where Right is in units of which 10800000 make pi
    /// radians. For example, Left 10 and Right 5400000 give 10 × sin(pi/2) = 10.
    /// </summary>
    public override double Evaluate(ITextMeasurer measurer) {
      double elevation=this.Left().Evaluate(measurer);
      double angle=this.Right().Evaluate(measurer);
      return elevation*System.Math.Sin(angle*(System.Math.PI/10800000d));
    }
  }

  internal sealed class MaxNode : FormulaEvaluator.BinaryNode
  {
    public MaxNode(FormulaEvaluator.Node left,FormulaEvaluator.Node right) : base(left,right) {
    }

    /// <summary>
    /// Whichever side wins is evaluated a second time, so its subtree runs twice, along with any
    /// measurer calls inside it. Ties return Right: with Left 3 and Right 3 the comparison is
    /// false.
    /// </summary>
    public override double Evaluate(ITextMeasurer measurer) {
      if(this.Left().Evaluate(measurer)>this.Right().Evaluate(measurer)) {
        return this.Left().Evaluate(measurer);
      }
      else {
        return this.Right().Evaluate(measurer);
      }
    }
  }

  /// <summary>
  /// Base of every node. Evaluate derives its value from the node's children or from the measurer
  /// and stores nothing between calls.
  /// </summary>
  internal abstract class Node
  {
    public abstract double Evaluate(ITextMeasurer measurer);
  }

  /// <summary>
  /// Holds two child nodes fixed at construction; subclasses read them through Left and Right.
  /// </summary>
  internal abstract class BinaryNode : FormulaEvaluator.Node
  {
    private FormulaEvaluator.Node left;

    private FormulaEvaluator.Node right;

    public BinaryNode(FormulaEvaluator.Node left,FormulaEvaluator.Node right) {
      this.SetLeft(left); this.SetRight(right);
    }

    public FormulaEvaluator.Node Left() {
      return this.left;
    }

    private void SetLeft(FormulaEvaluator.Node value) {
      this.left=value;
    }

    public FormulaEvaluator.Node Right() {
      return this.right;
    }

    private void SetRight(FormulaEvaluator.Node value) {
      this.right=value;
    }
  }

  internal sealed class AbsNode : FormulaEvaluator.UnaryNode
  {
    public AbsNode(FormulaEvaluator.Node operand) : base(operand) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      return System.Math.Abs(this.Operand().Evaluate(measurer));
    }
  }

  /// <summary>
  /// Leaf node that returns the literal taken from the formula argument and ignores the measurer.
  /// </summary>
  internal sealed class ConstantNode : FormulaEvaluator.Node
  {
    private double value;

    public ConstantNode(double value) {
      this.SetValue(value);
    }

    public double Value() {
      return this.value;
    }

    private void SetValue(double value) {
      this.value=value;
    }

    public override double Evaluate(ITextMeasurer measurer) {
      return this.Value();
    }
  }

  internal sealed class ArcTanNode : FormulaEvaluator.TernaryNode
  {
    public ArcTanNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Atan2 takes Second as y and First as x, and the result in radians is scaled back into the
      // formula angle units. For example, First 1 and Second 1 give pi/4 × 10800000/pi = 2700000.
      return System.Math.Atan2(this.Second().Evaluate(measurer),this.First().Evaluate(measurer))*(10800000d/System.Math.PI);
    }
  }

  internal sealed class VectorLengthNode : FormulaEvaluator.TernaryNode
  {
    public VectorLengthNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    /// <summary>
    /// Returns the Euclidean length of (First, Second, Third); for example, 3, 4 and 0 give 5.
    /// </summary>
    public override double Evaluate(ITextMeasurer measurer) {
      double x=this.First().Evaluate(measurer);
      double y=this.Second().Evaluate(measurer);
      double z=this.Third().Evaluate(measurer);
      return System.Math.Sqrt((x*x)+(y*y)+(z*z));
    }
  }

  internal sealed class CosineNode : FormulaEvaluator.TernaryNode
  {
    public CosineNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Computes First times the cosine of Second in the formula angle units, so a Second of 0
      // returns First unchanged.
      return this.First().Evaluate(measurer)*System.Math.Cos(this.Second().Evaluate(measurer)*(System.Math.PI/10800000d));
    }
  }

  internal sealed class MultiplyDivideNode : FormulaEvaluator.TernaryNode
  {
    public MultiplyDivideNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      double x=this.First().Evaluate(measurer);
      double y=this.Second().Evaluate(measurer);
      double z=this.Third().Evaluate(measurer);
      // Multiplies before dividing: 6, 4 and 3 give 24 / 3 = 8. Because the values are doubles, a
      // zero z produces an infinity or NaN rather than an exception.
      return (x*y)/z;
    }
  }

  internal sealed class IfElseNode : FormulaEvaluator.TernaryNode
  {
    public IfElseNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Only a strictly positive First selects Second; zero and negative values select Third. Only
      // the selected branch is evaluated.
      if(this.First().Evaluate(measurer)>0d) {
        return this.Second().Evaluate(measurer);
      }
      else {
        return this.Third().Evaluate(measurer);
      }
    }
  }

  internal sealed class SineArcTangentNode : FormulaEvaluator.TernaryNode
  {
    public SineArcTangentNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      double vRadius=this.First().Evaluate(measurer);
      double hRadius=this.Second().Evaluate(measurer);
      double angle=this.Third().Evaluate(measurer);
      // Third serves as the y and Second as the x of Atan2, and no angle-unit scaling is applied.
      // For example, First 10, Second 3 and Third 4 give 10 × sin(atan2(4, 3)) = 10 × 0.8 = 8.
      return vRadius*System.Math.Sin(System.Math.Atan2(angle,hRadius));
    }
  }

  internal sealed class MinNode : FormulaEvaluator.BinaryNode
  {
    public MinNode(FormulaEvaluator.Node left,FormulaEvaluator.Node right) : base(left,right) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Like MaxNode, the winning side is evaluated twice, and ties return Right.
      if(this.Left().Evaluate(measurer)<this.Right().Evaluate(measurer)) {
        return this.Left().Evaluate(measurer);
      }
      else {
        return this.Right().Evaluate(measurer);
      }
    }
  }

  internal sealed class SqrtNode : FormulaEvaluator.UnaryNode
  {
    public SqrtNode(FormulaEvaluator.Node operand) : base(operand) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Because the values are doubles, a negative operand gives NaN rather than an exception.
      return System.Math.Sqrt(this.Operand().Evaluate(measurer));
    }
  }

  /// <summary>
  /// Holds three child nodes fixed at construction; subclasses read them through First, Second and
  /// Third.
  /// </summary>
  internal abstract class TernaryNode : FormulaEvaluator.Node
  {
    private FormulaEvaluator.Node first;

    private FormulaEvaluator.Node second;

    private FormulaEvaluator.Node third;

    public TernaryNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) {
      this.SetFirst(first); this.SetSecond(second); this.SetThird(third);
    }

    public FormulaEvaluator.Node First() {
      return this.first;
    }

    private void SetFirst(FormulaEvaluator.Node value) {
      this.first=value;
    }

    public FormulaEvaluator.Node Second() {
      return this.second;
    }

    private void SetSecond(FormulaEvaluator.Node value) {
      this.second=value;
    }

    public FormulaEvaluator.Node Third() {
      return this.third;
    }

    private void SetThird(FormulaEvaluator.Node value) {
      this.third=value;
    }
  }

  internal sealed class PinNode : FormulaEvaluator.TernaryNode
  {
    public PinNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      double result=this.First().Evaluate(measurer);
      double segment=this.Second().Evaluate(measurer);
      double rLimit=this.Third().Evaluate(measurer);
      // Clamps Second into the range from First to Third. With First 0 and Third 10, a Second of
      // 15 gives 10 and a Second of -2 gives 0. The lower bound is checked first, so if First
      // exceeds Third, any Second below First still returns First.
      if(segment<result) {
        return result;
      }
      else if(segment>rLimit) {
        return rLimit;
      }
      return segment;
    }
  }

  internal sealed class ValueNode : FormulaEvaluator.UnaryNode
  {
    public ValueNode(FormulaEvaluator.Node operand) : base(operand) {
    }

    /// <summary>
    /// Passes its operand's value through unchanged, which lets a named formula simply alias
    /// another value.
    /// </summary>
    public override double Evaluate(ITextMeasurer measurer) {
      return this.Operand().Evaluate(measurer);
    }
  }

  internal sealed class AddDivideNode : FormulaEvaluator.TernaryNode
  {
    public AddDivideNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Computes (First + Second) / Third; for example, 2, 4 and 3 give 2.
      return(this.First().Evaluate(measurer)+this.Second().Evaluate(measurer))/this.Third().Evaluate(measurer);
    }
  }

  internal sealed class AddSubtractNode : FormulaEvaluator.TernaryNode
  {
    public AddSubtractNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Computes First + Second − Third; for example, 5, 3 and 2 give 6.
      return this.First().Evaluate(measurer)+this.Second().Evaluate(measurer)-this.Third().Evaluate(measurer);
    }
  }

  /// <summary>
  /// Leaf node for a built-in name recognised by CreateBuiltInReference.
  /// </summary>
  internal sealed class ReferenceNode : FormulaEvaluator.Node
  {
    private string referenceName;

    public ReferenceNode(string referenceName) {
      this.SetReferenceName(referenceName);
    }

    public string ReferenceName() {
      return this.referenceName;
    }

    private void SetReferenceName(string value) {
      this.referenceName=value;
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // The value comes entirely from the measurer, which is given the built-in name. Nothing is
      // cached, so the measurer is asked again on every evaluation.
      return measurer.MeasureText(this.ReferenceName());
    }
  }

  /// <summary>
  /// Holds one child node fixed at construction; subclasses read it through Operand.
  /// </summary>
  internal abstract class UnaryNode : FormulaEvaluator.Node
  {
    private FormulaEvaluator.Node operand;

    public UnaryNode(FormulaEvaluator.Node operand) {
      this.SetOperand(operand);
    }

    public FormulaEvaluator.Node Operand() {
      return this.operand;
    }

    private void SetOperand(FormulaEvaluator.Node value) {
      this.operand=value;
    }
  }

  internal sealed class TangentNode : FormulaEvaluator.BinaryNode
  {
    public TangentNode(FormulaEvaluator.Node left,FormulaEvaluator.Node right) : base(left,right) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      double elevation=this.Left().Evaluate(measurer);
      double angle=this.Right().Evaluate(measurer);
      // An angle of 2700000, which is pi/4, gives Left × tan(pi/4), which is Left itself. As the
      // angle approaches 5400000, the tangent grows without bound.
      return elevation*System.Math.Tan(angle*(System.Math.PI/10800000d));
    }
  }

  internal sealed class CosineArcTangentNode : FormulaEvaluator.TernaryNode
  {
    public CosineArcTangentNode(FormulaEvaluator.Node first,FormulaEvaluator.Node second,FormulaEvaluator.Node third) : base(first,second,third) {
    }

    public override double Evaluate(ITextMeasurer measurer) {
      // Mirrors SineArcTangentNode but uses cosine. For example, First 10, Second 3 and Third 4
      // give 10 × cos(atan2(4, 3)) = 10 × 0.6 = 6, again with no angle scaling.
      return this.First().Evaluate(measurer)*System.Math.Cos(System.Math.Atan2(this.Third().Evaluate(measurer),this.Second().Evaluate(measurer)));
    }
  }
}

/// <summary>
/// Pairs a message with the exception that caused it, and is marked Serializable for runtime
/// serialization.
/// </summary>
[System.Serializable()]
internal sealed class FormulaEvaluationException : System.Exception
{
  public FormulaEvaluationException(string message,System.Exception innerException) : base(message,innerException) {
  }
}
