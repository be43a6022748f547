using System.Collections.Generic;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.Word.Model.Data.DtsObject
{
    /// <summary>Represents the result of a query execution returned by the Execution Level of the compiled DRS Code. This includes result value and output parameter values.</summary>
    public class DrsQueryExecutionResult
    {
        /// <exclude />
        public DrsQueryExecutionResult(DtsValueBase resultValue, Dictionary<string, DtsValueBase> parameterValues)
        {
            // Both values are stored as given, and either may be null.
            this.ResultValue = resultValue;
            this.ParameterValues = parameterValues;
        }
              
        /// <summary>The overall return value of the query.</summary>
        public DtsValueBase ResultValue { get; private set; }
        /// <summary>Dictionary containing the values of the defined input parameters.</summary>
        public Dictionary<string, DtsValueBase> ParameterValues { get; private set; }  
    }
}
