namespace Cyledex.Documents.Reporting
{
	/// <summary>
	/// Represents the method that handles the initialization of an element.
	/// </summary>
	public delegate void ElementInitializeHandler(object sender, ElementInitializeEventArgs e);
}
