/*
 * Holds the root IType of a data source schema, made from a given IType or built from a CLR type
 * through ObjectMapper.NewType. Both factories reject null, and the root type is set once at
 * construction and then only read. A clone is a new schema around the same root type instance.
 */
using Cyledex.Diagnostics;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  [ComVisible(true)]

  public class HdmDataSourceSchema : IDataSourceSchema
  {
    private readonly IType _rootValueType;

    /// <summary>
    /// Private, so outside code goes through From or FromObject and their null checks.
    /// </summary>
    private HdmDataSourceSchema(IType rootValueType)
    {
      _rootValueType = rootValueType;
    }

    /// <summary>
    /// A null root type throws; FromObject builds the type from a CLR type through ObjectMapper.
    /// </summary>
    public static HdmDataSourceSchema From(IType rootValueType)
    {
      if (rootValueType == null)
        throw new ArgumentNullException(nameof(rootValueType));
      return new HdmDataSourceSchema(rootValueType);
    }

    public static HdmDataSourceSchema FromObject(Type type)
    {
      if (type == null)
        throw new ArgumentNullException(nameof(type));
      ObjectMapper factory = new ObjectMapper();
      return new HdmDataSourceSchema(factory.NewType(type));
    }

    public IType RootValueType
    {
      get { return _rootValueType; }
    }

    /// <summary>
    /// Explicit ICloneable member that returns object; internal callers use CloneSchema to get the
    /// typed copy.
    /// </summary>
    object ICloneable.Clone()
    {
      return this.CloneSchema();
    }

    internal HdmDataSourceSchema CloneSchema()
    {
      // The clone shares the same IType instance.
      return new HdmDataSourceSchema(RootValueType);
    }
  }
}
