/*
 * Wraps one primitive Power Fx type in a record with a single field named Value, named "Wrapper"
 * plus the type's name, so every wrapper built for the same primitive type compares equal.
 */
using Cyledex.Toolkit.PowerFx;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords
{
    internal class PrimitiveWrapperRecordType : GenericRecordType
    {
        private const string WRAPPER_SUFFIX = "Wrapper";
        private const string WRAPPER_FIELD_NAME = "Value";

        public PrimitiveWrapperRecordType(FormulaType primitiveType)
            : base(GetRecordTypeName(primitiveType))
        {
            AddField(WRAPPER_FIELD_NAME, primitiveType);
        }

        public static string GetRecordTypeName(FormulaType primitiveType)
        {
            return "Wrapper" + primitiveType.GetName();
        }
    }
}
