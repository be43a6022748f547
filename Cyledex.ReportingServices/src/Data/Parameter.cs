/*
 * A named input variable of a query, with a DisplayName that starts empty rather than null.
 */
using System.Linq.Expressions;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.ReportingServices.Data
{
    public class Parameter : VariableBase
    {
        public Parameter()
        {
            DisplayName = "";
        }

        public string DisplayName { get; set; }
    }
}
