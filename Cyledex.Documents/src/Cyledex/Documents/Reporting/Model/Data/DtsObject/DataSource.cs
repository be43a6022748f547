using Cyledex.CyledexTypeSystem.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Data.DtsObject
{
	/// <summary>
	/// Represents a data source that is a DTS object.
	/// </summary>
	[ComVisible(true)]
	public class DataSource : DataSourceBase
	{
		/// <summary>
		/// This stays null until a DrsQueryExecutionResult is set; Binding then treats a '@'
		/// component as having no parameter table.
		/// </summary>
		Dictionary<string, DtsValueBase> _parameterValues;

		internal DataSource(): base()
		{
		}

		/// <exclude/>
		public override DataKind DataKind 
		{
			get { return DataKind.DtsObject; }
		}

		/// <summary>
		/// Each dictionary item holds the name of the parameter as key and a <see cref="DtsValueBase"/> value of the parameter as value.
		/// </summary>
		public Dictionary<string, DtsValueBase> ParameterValues
		{
			get
			{
				return _parameterValues;
			}
		}

		private void SetParameterValues(Dictionary<string, DtsValueBase> value)
		{
			_parameterValues = value;
		}

		/// <summary>
		/// Called by the system during the process of setting the source's value in result of a data binding query execution or assignment.
		/// </summary>
		/// <param name="value">The value being set.
		///		When the value is a <see cref="DrsQueryExecutionResult"/>, its result value is used as the value
		///		and its parameter values are stored in the <see cref="ParameterValues"/> property.
		/// </param>
		protected override internal void OnSetValue(ref object value)
		{
			// A query result is unpacked so that the base class only sees the result value. Its
			// parameters are kept for '@' lookups. Any other value leaves ParameterValues
			// unchanged from an earlier set.
			if (value is DrsQueryExecutionResult)
			{
				var queryResult = (DrsQueryExecutionResult)value;

				value = queryResult.ResultValue;
				SetParameterValues(queryResult.ParameterValues);
			}

			base.OnSetValue(ref value);
		}

		internal override void LoadFromXmlNode(XmlNode containerNode)
		{
 			base.LoadFromXmlNode(containerNode);
		}
	}
}
