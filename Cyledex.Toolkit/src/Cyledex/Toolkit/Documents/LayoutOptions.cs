namespace Cyledex.Toolkit.Documents
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Represents global layout options and switches that control word processor compatibility.
  /// Before any changes to the settings, please refer product documentation for complete list and description of available options
  /// </summary>
  [ComVisible(true)]
  public class LayoutOptions : DocumentObject
  {
    /// <summary>
    /// Only a setter is exposed for this switch; its value is stored through the DocumentObject
    /// property store under this key.
    /// </summary>
    internal static readonly PropertyKey<bool> DoNotUseHangingIndentationAsNumberingTabStopProperty = new PropertyKey<bool>();

    /// <summary>
    /// Instances are created only inside the library, so callers reach these switches through an
    /// existing owner.
    /// </summary>
    internal LayoutOptions() { }

    /// <summary>
    /// When <b>true</b>, indentation. Hanging is not chosen as tab stop when rendering document.
    /// </summary>
    public bool DoNotUseHangingIndentationAsNumberingTabStop
    {
      get { return GetValue(DoNotUseHangingIndentationAsNumberingTabStopProperty); }
      set { SetValue(DoNotUseHangingIndentationAsNumberingTabStopProperty, value); }
    }
  }
}
