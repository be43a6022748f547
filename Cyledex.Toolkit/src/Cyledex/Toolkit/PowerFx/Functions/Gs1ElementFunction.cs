/*
 * Creates one GS1 element record from an identifier and a value, to be passed to Gs1Data. Two
 * overloads share the Gs1Element name and differ only in whether the control-character flag is
 * supplied.
 */
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal abstract class Gs1ElementFunction : ReflectionFunction
    {
        protected Gs1ElementFunction(params FormulaType[] paramTypes) : base(Functions.Gs1Element, FormulaRecordType.Create(), paramTypes)
        {
        }
    }

    internal class Gs1ElementFunction1 : Gs1ElementFunction
    {
        internal Gs1ElementFunction1() : base(FormulaType.String, FormulaType.String) { }

        public Gs1Element Execute(StringValue identifier, StringValue value)
        {
            // The two-argument form always passes false, so a control character is requested only
            // when the three-argument form sets it.
            return new Gs1Element(identifier.Value, value.Value, false);
        }
    }

    internal class Gs1ElementFunction2 : Gs1ElementFunction
    {
        internal Gs1ElementFunction2() : base(FormulaType.String, FormulaType.String, FormulaType.Boolean) { }

        public Gs1Element Execute(StringValue identifier, StringValue value, BooleanValue generateControlCharacter)
        {
            return new Gs1Element(identifier.Value, value.Value, generateControlCharacter.Value);
        }
    }
}
