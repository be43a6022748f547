namespace Cyledex.Toolkit.Documents
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Represents options that control how files linked from a document are handled.
  /// </summary>
  [ComVisible(true)]
  public class LinkedFilesHandling
  {
    /// <summary>
    /// The default constructor sets None, so linked files stay as external links unless the mode is
    /// changed.
    /// </summary>
    private LinkedFileEmbedMode _autoEmbedMode;

    /// <summary>
    /// Creates an instance of LinkedFilesHandling with default settings.
    /// </summary>
    /// <remarks>
    /// By default the AutoEmbedMode is set to <see cref="LinkedFileEmbedMode.None"/>.
    /// This means that links to external files will not be embedded and included in the saved document as is.
    /// </remarks>
    public LinkedFilesHandling()
    {
      AutoEmbedMode = LinkedFileEmbedMode.None;
    }

    /// <summary>
    /// Gets or sets the mode in which linked files are automatically embedded.
    /// </summary>
    /// <value>The embed mode.</value>
    public LinkedFileEmbedMode AutoEmbedMode
    {
      get { return _autoEmbedMode; }
      set { _autoEmbedMode = value; }
    }
  }
}
