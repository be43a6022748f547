using Alternet.Syntax.CodeCompletion;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// A function of the Power Fx editor's function list with its overloads; double-clicking it inserts a call.
    /// </summary>
    public class PowerFxFunctionInfo : CodeSnippet
    {
        public PowerFxFunctionInfo(string name, PowerFxFunctionSyntaxInfo[] syntaxes)
        {
            Name = name;
            Syntaxes = syntaxes;
            Code = name + "()";
        }

        public string Name { get; }

        public PowerFxFunctionSyntaxInfo[] Syntaxes { get; }
    }

    public record PowerFxFunctionSyntaxInfo(string FunctionName, string FunctionDescription, PowerFxFunctionSyntaxParametersInfo[] Parameters);

    public record PowerFxFunctionSyntaxParametersInfo(string Name, string Description);
}
