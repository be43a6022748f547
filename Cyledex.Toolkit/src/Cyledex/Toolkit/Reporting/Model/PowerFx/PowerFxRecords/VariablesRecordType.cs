/*
 * Exposes the accessible variables as fields of one record type named Variables, each typed by the
 * Power Fx result of the variable's value; a repeated identifier makes AddField throw.
 */
using Cyledex.Toolkit.PowerFx;
using Microsoft.PowerFx.Core.Types;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords
{
    internal class VariablesRecordType : GenericRecordType
    {
        internal const string VARIABLES_RECORD_TYPE_NAME = "Variables";

        public VariablesRecordType(VariableInfo[] accessibleVariableInfos)
            : base(VARIABLES_RECORD_TYPE_NAME)
        {
            foreach (var accessibleVariableInfo in accessibleVariableInfos)
            {
                AddField(accessibleVariableInfo.Identifier, accessibleVariableInfo.Value.AsPowerFx().Type);
            }
        }
    }
}
