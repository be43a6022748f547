using System.Diagnostics;
using System.Runtime.InteropServices;
using Cyledex.Diagnostics;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  /// <summary>
  /// Represents a custom template property.
  /// </summary>
  [DebuggerDisplay("\\{Name={Name}, Value={Value}\\}")]
  [ComVisible(true)]

  public class ApplicationProperty
  {
    /// <summary>
    /// Every field is readonly, so a property cannot change once it is built; copying a package can
    /// therefore share the instances.
    /// </summary>
    private readonly string _name;
    private readonly string _value;
    private readonly bool _visible;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationProperty"/> class.
    /// </summary>
    /// <param name="name">Identifier of the property. Must be unique within the <see cref="DataSourcePackage"/> in which the property is defined.</param>
    /// <param name="value">Value of the property.</param>
    public ApplicationProperty(string name, string value)
      : this(name, value, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationProperty"/> class.
    /// </summary>
    /// <param name="name">Identifier of the property. Must be unique within the <see cref="DataSourcePackage"/> in which the property is defined.</param>
    /// <param name="value">Value of the property.</param>
    /// <param name="visible">Whether the property is visible by design in the template editor.</param>
    public ApplicationProperty(string name, string value, bool visible)
    {
      // No checks are made here; the collection throws if the name is already used.
      _name = name;
      _value = value;
      _visible = visible;
    }

    public string Name
    {
      get { return _name; }
    }

    public string Value
    {
      get { return _value; }
    }

    /// <summary>
    /// False unless the three-argument constructor is called with true.
    /// </summary>
    public bool Visible
    {
      get { return _visible; }
    }
  }
}
