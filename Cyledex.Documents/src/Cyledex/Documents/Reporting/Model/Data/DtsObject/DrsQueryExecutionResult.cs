using Cyledex.CyledexTypeSystem.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model.Data.DtsObject
{
	/// <summary>
	/// Represents the result of a query execution together with the values of the query parameters.
	/// </summary>
	[ComVisible(true)]
	public class DrsQueryExecutionResult
	{
		DtsValueBase _resultValue;
		Dictionary<string, DtsValueBase> _parameterValues;

		/// <summary>
		/// Initializes a new instance of the <see cref="DrsQueryExecutionResult"/> class.
		/// </summary>
		/// <param name="resultValue">A <see cref="DtsValueBase"/> object representing the result query.</param>
		/// <param name="parameterValues">A dictionary of key/value pairs. Each key represents the name of the parameter, and the value represents a <see cref="DtsValueBase"/> object representing the value of the parameter.
		///		The dictionary may be null if the query did not contain any parameter.
		/// </param>
		public DrsQueryExecutionResult(DtsValueBase resultValue, Dictionary<string, DtsValueBase> parameterValues)
		{
			// Both arguments are stored as given, and either may be null. The dictionary is held
			// by reference, so a DataSource that takes it sees any later changes to it.
			SetResultValue(resultValue);
			SetParameterValues(parameterValues);
		}

		/// <summary>
		/// Gets the result query.
		/// </summary>
		public DtsValueBase ResultValue
		{
			get { return _resultValue; }
		}

		private void SetResultValue(DtsValueBase value)
		{
			_resultValue = value;
		}

		/// <summary>
		/// Each dictionary item holds the name of the parameter as key and a <see cref="DtsValueBase"/> value of the parameter as value.
		/// </summary>
		public Dictionary<string, DtsValueBase> ParameterValues
		{
			get { return _parameterValues; }
		}

		private void SetParameterValues(Dictionary<string, DtsValueBase> value)
		{
			_parameterValues = value;
		}
	}
}
