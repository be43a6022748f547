/*
 * Declares SQL data provider kinds and relationship cardinalities. Provider values jump from 3 to
 * 10, and each relationship value carries Description text.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Cyledex.ReportingServices.Data;
using Cyledex.Dml;
using Cyledex.ReportingServices.Queries;
using Cyledex.Dml.Annotations;

namespace Cyledex.ReportingServices.Programming.Commands
{
	public enum SqlDataProvider
	{
		SqlServer = 1,
		Oracle = 2,
		MySql = 3,
		Odbc = 10,
		OleDb = 11
	}

	public enum RelationshipType
	{
		[Description("One to one")]
		OneToOne = 1,

		[Description("One to many")]
		OneToMany = 2
	}
}
