/*
 * Stores data sources in a dictionary keyed by their names, which DataSource keeps read-only, so a
 * stored source cannot drift from its key. Adding a second source with an existing name throws.
 * The string indexer throws for an unknown name, while TryGetDataSource reports false. Contains
 * and Remove compare by name only.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Cyledex.Diagnostics;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  [DebuggerDisplay("Count = {Count}")]
  [DebuggerTypeProxy(typeof(ICollectionDebugView<DataSource>))]
  [ComVisible(true)]

  public class DataSourceCollection : ICollection<DataSource>
  {
    /// <summary>
    /// Uses the case-sensitive default comparer, and enumeration follows the dictionary's value
    /// order.
    /// </summary>
    readonly Dictionary<string, DataSource> _dataSources = new Dictionary<string, DataSource>();

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSourceCollection"/> class.
    /// </summary>
    public DataSourceCollection()
    {
    }

    public void Add(DataSource dataSource)
    {
      if (_dataSources.ContainsKey(dataSource.Name))
        throw new Exception("The data source '**" + dataSource.Name + "**' is already defined.");
      _dataSources.Add(dataSource.Name, dataSource);
    }

    public bool TryGetDataSource(string name, [NotNullWhen(true)] out DataSource dataSource)
    {
      return _dataSources.TryGetValue(name, out dataSource);
    }

    public void Clear()
    {
      _dataSources.Clear();
    }

    public bool Contains(string dataSourceName)
    {
      return _dataSources.ContainsKey(dataSourceName);
    }

    public bool Contains(DataSource dataSource)
    {
      return _dataSources.ContainsKey(dataSource.Name);
    }

    void ICollection<DataSource>.CopyTo(DataSource[] array, int arrayIndex)
    {
      _dataSources.Values.CopyTo(array, arrayIndex);
    }

    public bool Remove(DataSource dataSource)
    {
      // Removes whatever source is stored under the given one's name, even if it is another
      // instance.
      return _dataSources.Remove(dataSource.Name);
    }

    public IEnumerator<DataSource> GetEnumerator()
    {
      // Changing the collection during enumeration makes the enumerator throw
      // InvalidOperationException.
      return _dataSources.Values.GetEnumerator();
    }

    bool ICollection<DataSource>.IsReadOnly
    {
      get { return false; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    /// <summary>
    /// Read-only, so Add is the way to insert. A missing name throws a plain Exception rather than
    /// KeyNotFoundException.
    /// </summary>
    public DataSource this[string name]
    {
      get
      {
        DataSource dataSource;
        if (!_dataSources.TryGetValue(name, out dataSource))
          throw new Exception("The data source '**" + name + "**' does not exist.");

        return (dataSource);
      }
    }

    public int Count
    {
      get { return _dataSources.Count; }
    }
  }
}
