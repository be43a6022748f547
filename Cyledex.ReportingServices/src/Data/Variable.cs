/*
 * A plain query variable; adds nothing to VariableBase or its constructor.
 */
using System.Linq.Expressions;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.ReportingServices.Data
{
    public class Variable : VariableBase
    {
        public Variable()
        {

        }

    }
}
