using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx
{
    /// <summary>
    /// Evaluates the editor's formulas on the parser's engine with the globals as parameters, for the
    /// colouring of option-set names and the values in quick info.
    /// </summary>
    public class PowerFxEvaluator
    {
        public PowerFxEvaluator(RecalcEngine engine)
        {
            RecalcEngine = engine;
        }

        public RecalcEngine RecalcEngine { get; }

        public RecordValue PowerFxGlobals { get; set; } = RecordValue.Empty();

        /// <summary>
        /// Null when the formula does not check against the globals.
        /// </summary>
        public FormulaValue Eval(string expression)
        {
            try
            {
                return RecalcEngine.Eval(expression, PowerFxGlobals);
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// A value as text: a string as it is (in quotes when quoteStrings is set), an error as its messages,
        /// anything else as its Power Fx literal.
        /// </summary>
        public static string EvalResultToString(FormulaValue value, bool quoteStrings)
        {
            switch (value)
            {
                case null:
                    return null;
                case StringValue stringValue when !quoteStrings:
                    return stringValue.Value;
                case ErrorValue _:
                case ColorValue _:
                case BlobValue _:
                case UntypedObjectValue _:
                    return value.ToString();
                default:
                    return value.ToExpression();
            }
        }
    }
}
