/*
 * A Result carrying the Power Fx type of an expression and the record types forged while producing
 * it. The CreateCorrect overloads keep the given type and have no diagnostics. The CreateErroneous
 * overloads always use Blank and keep the diagnostics. Empty is one shared Blank instance with
 * neither diagnostics nor forged types.
 */
using Microsoft.PowerFx.Core.Utils;
using Microsoft.PowerFx.Types;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx
{
    internal class PowerFxResult : Result
    {
        internal static PowerFxResult Empty { get; } = CreateEmpty();

        internal FormulaType Type { get; }
        internal RecordType[] ForgedRecordTypes { get; private set; }

        private PowerFxResult(FormulaType formulaType, IList<Diagnostic> diagnostics, IList<RecordType> forgedRecordTypes)
            : base(diagnostics)
        {
            Type = formulaType;
            // A null list becomes an empty array, so ForgedRecordTypes is never null; a non-null
            // list is copied into a new array.
            ForgedRecordTypes = forgedRecordTypes?.ToArray() ?? System.Array.Empty<RecordType>();
        }

        internal static PowerFxResult CreateCorrect(FormulaType formulaType)
        {
            return new PowerFxResult(formulaType, null, null);
        }

        internal static PowerFxResult CreateCorrect(FormulaType formulaType, IList<RecordType> forgedRecordTypes)
        {
            return new PowerFxResult(formulaType, null, forgedRecordTypes);
        }

        internal static PowerFxResult CreateErroneous(params Diagnostic[] diagnostics)
        {
            return CreateErroneous(null, diagnostics);
        }

        internal static PowerFxResult CreateErroneous(IList<RecordType> forgedTypeSyntaxes, params Diagnostic[] diagnostics)
        {
            return new PowerFxResult(FormulaType.Blank, diagnostics, forgedTypeSyntaxes);
        }

        private static PowerFxResult CreateEmpty()
        {
            return new PowerFxResult(FormulaType.Blank, null, null);
        }

        public override string ToString()
        {
            // The prefix appears only when diagnostics exist; a correct result prints just its
            // type text.
            return (Diagnostics != null && Diagnostics.Count > 0 ? "non-empty PowerFxResult, Type = " : string.Empty) + Type;
        }
    }
}
