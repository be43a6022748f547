/*
 * Wraps a single IValue as data source data. It is made either from an existing value, which may
 * not be null, or by mapping any object through a new ObjectMapper. Cloning wraps the same IValue
 * reference, so clones share it.
 */
#nullable enable
using System;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Data.Hdm;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage;

[ComVisible(true)]
public class HdmDataSourceData : IDataSourceData
{
  private readonly IValue _value;

  private HdmDataSourceData(IValue value)
  {
    _value = value;
  }

  public static HdmDataSourceData From(IValue value)
  {
    if (value == null)
      throw new ArgumentNullException("value");
    return new HdmDataSourceData(value);
  }

  public static HdmDataSourceData FromObject(object value)
  {
    ObjectMapper factory = new ObjectMapper();
    return new HdmDataSourceData(factory.NewValue(value));
  }

  public IValue Value
  {
    get { return _value; }
  }

  object ICloneable.Clone()
  {
    return this.CloneData();
  }

  internal HdmDataSourceData CloneData()
  {
    return new HdmDataSourceData(Value);
  }
}
