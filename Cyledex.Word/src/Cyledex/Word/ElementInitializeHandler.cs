namespace Cyledex.Word
{
    /// <summary>
    /// Represents the method that handles the initialization of a document element.
    /// </summary>
    public delegate void ElementInitializeHandler(object sender, ElementInitializeEventArgs e);
}
