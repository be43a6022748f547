namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Cyledex is 0 and is therefore the engine picked when nothing is set.
    /// </summary>
    public enum DocSaveEngine
    {
        Cyledex = 0,
        Aspose = 1
    }
}
