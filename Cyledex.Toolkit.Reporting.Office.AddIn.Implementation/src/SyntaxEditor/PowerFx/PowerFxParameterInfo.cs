using Alternet.Syntax.CodeCompletion;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx
{
    /// <summary>
    /// The parameter tip of the Power Fx editor: one member per overload of the called function.
    /// </summary>
    public class PowerFxParameterInfo : ParameterInfo
    {
    }
}
