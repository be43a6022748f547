/*
 * Holds one named data source: a schema, its data, a tag, an optional icon color and a primary
 * flag. The name is fixed at construction, while every other member can be replaced later.
 * CreateCopy, which also serves ICloneable, clones the schema and data and copies the rest as is.
 */
using System;
using System.Diagnostics;
using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  [DebuggerDisplay("\\{{Name,nq}\\}")]
  [ComVisible(true)]
  public class DataSource : ICloneable
  {
    private readonly string _name;
    private string _tag;
    private IDataSourceSchema _schema;
    private IDataSourceData _data;
    private DataSourceIconColor? _iconColor;
    private bool _isPrimary;

    /// <summary>
    /// With this overload, Tag and IconColor stay null and IsPrimary stays false.
    /// </summary>
    public DataSource(string name, IDataSourceSchema schema, IDataSourceData data)
    {
      _name = name;
      Schema = schema;
      Data = data;
    }

    public DataSource(string name, string tag, IDataSourceSchema schema, IDataSourceData data, DataSourceIconColor? iconColor, bool isPrimary)
    {
      _name = name;
      Tag = tag;
      Schema = schema;
      Data = data;
      IconColor = iconColor;
      IsPrimary = isPrimary;
    }

    public string Name
    {
      get { return _name; }
    }

    public string Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    public IDataSourceSchema Schema
    {
      get { return _schema; }
      set { _schema = value; }
    }

    public IDataSourceData Data
    {
      get { return _data; }
      set { _data = value; }
    }

    public DataSourceIconColor? IconColor
    {
      get { return _iconColor; }
      set { _iconColor = value; }
    }

    public bool IsPrimary
    {
      get { return _isPrimary; }
      set { _isPrimary = value; }
    }

    object ICloneable.Clone()
    {
      return this.CreateCopy();
    }

    internal DataSource CreateCopy()
    {
      // A null schema or data stays null. A clone that does not implement the interface makes the
      // cast throw InvalidCastException.
      var schema = (IDataSourceSchema)Schema?.Clone();
      var data = (IDataSourceData)Data?.Clone();

      return new DataSource(Name, Tag, schema, data, IconColor, IsPrimary);
    }
  }
}
