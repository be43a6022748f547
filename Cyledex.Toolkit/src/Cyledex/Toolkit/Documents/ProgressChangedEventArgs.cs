using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Represents the method that executes as a
	/// result of the report processing progress to change.
	/// </summary>
	[ComVisible(true)]
	public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);
}
