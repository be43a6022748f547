/*
 * Declares COM-visible handler delegates for element initialization and label requests, and a
 * severity enum whose values start at 1.
 */
using Cyledex.Documents.ObjectModel.Reporting;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting
{
	[ComVisible(true)]
	public delegate void ElementInitializeHandler(object sender, ElementInitializeEventArgs e);

	[ComVisible(true)]
	public delegate void LabelRequestHandler(object sender, LabelRequestEventArgs e);

	[ComVisible(true)]
	public enum Severity
	{
		Error = 1,
		Warning = 2,
	}
}
