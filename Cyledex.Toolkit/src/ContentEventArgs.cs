using System;

/// <summary>
/// Provides a name and the binary content associated with it.
/// </summary>
internal sealed class ContentEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ContentEventArgs"/> class.
    /// </summary>
    /// <param name="name">The name of the content.</param>
    public ContentEventArgs(string name)
    {
        // Only the name is set at construction. The data stays null until SetData is called.
        SetName(name);
    }

    /// <summary>
    /// Gets the name of the content.
    /// </summary>
    /// <returns>The name of the content.</returns>
    public string GetName() => name;

    private void SetName(string value) => name = value;
    private string name;

    /// <summary>
    /// Gets the binary content.
    /// </summary>
    /// <returns>The binary content.</returns>
    public byte[] GetData() => data;

    /// <summary>
    /// Sets the binary content.
    /// </summary>
    /// <param name="value">The binary content.</param>
    public void SetData(byte[] value) => data = value;
    /// <summary>
    /// Unlike the name, the data has a public setter, so whoever handles the event can supply or
    /// replace the content. Readers must allow for null.
    /// </summary>
    private byte[] data;
}
