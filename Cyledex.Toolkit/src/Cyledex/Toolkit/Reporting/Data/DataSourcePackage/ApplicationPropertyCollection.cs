/*
 * Keeps application properties in a dictionary keyed by property name, so each name occurs once,
 * and both Add paths throw a plain Exception on a repeated name. Lookup, Contains and Remove work
 * by name alone. A different instance carrying a stored name counts as present, and removing it
 * drops the stored one. Enumeration and CopyTo yield the stored instances in the dictionary's
 * value order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.Diagnostics;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.DataSourcePackage
{
  [DebuggerDisplay("Count = {Count}")]
  [DebuggerTypeProxy(typeof(ICollectionDebugView<ApplicationProperty>))]
  [ComVisible(true)]

  public class ApplicationPropertyCollection : ICollection<ApplicationProperty>
  {
    /// <summary>
    /// The default comparer makes names case-sensitive, so "Title" and "title" are distinct keys. A
    /// null name makes the dictionary throw ArgumentNullException.
    /// </summary>
    readonly Dictionary<string, ApplicationProperty> _applicationProperties = new Dictionary<string, ApplicationProperty>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationPropertyCollection"/> class.
    /// </summary>
    public ApplicationPropertyCollection()
    {
    }

    public int Count
    {
      get { return _applicationProperties.Count; }
    }

    /// <summary>
    /// The explicit check replaces the dictionary's ArgumentException with a message naming the
    /// property. The stored instance is the one passed in, not a copy.
    /// </summary>
    public void Add(ApplicationProperty applicationProperty)
    {
      if (_applicationProperties.ContainsKey(applicationProperty.Name))
        throw new Exception("The property '**" + applicationProperty.Name + "**' is already defined.");
      _applicationProperties.Add(applicationProperty.Name, applicationProperty);
    }

    public ApplicationProperty Add(string name, string value)
    {
      return this.Add(name, value, false);
    }

    /// <summary>
    /// Returns the instance it built so the caller can keep it; the two-argument overload passes
    /// visible as false.
    /// </summary>
    public ApplicationProperty Add(string name, string value, bool visible)
    {
      if (_applicationProperties.ContainsKey(name))
        throw new Exception("The property '**" + name + "**' is already defined.");

      var applicationProperty = new ApplicationProperty(name, value, visible);
      _applicationProperties.Add(name, applicationProperty);
      return applicationProperty;
    }

    public bool TryGetProperty(string name, [NotNullWhen(true)] out ApplicationProperty applicationProperty)
    {
      return _applicationProperties.TryGetValue(name, out applicationProperty);
    }

    /// <summary>
    /// On a miss, value is set to null and false is returned.
    /// </summary>
    public bool TryGetPropertyValue(string name, [NotNullWhen(true)] out string value)
    {
      ApplicationProperty applicationProperty;
      if (_applicationProperties.TryGetValue(name, out applicationProperty))
      {
        value = applicationProperty.Value;
        return true;
      }
      else
      {
        value = null;
        return false;
      }
    }

    public void Clear()
    {
      _applicationProperties.Clear();
    }

    public bool Contains(string propertyName)
    {
      return _applicationProperties.ContainsKey(propertyName);
    }

    /// <summary>
    /// Only the name is compared, so another instance with the same name and a different value
    /// still counts as contained.
    /// </summary>
    public bool Contains(ApplicationProperty applicationProperty)
    {
      return _applicationProperties.ContainsKey(applicationProperty.Name);
    }

    void ICollection<ApplicationProperty>.CopyTo(ApplicationProperty[] array, int arrayIndex)
    {
      _applicationProperties.Values.CopyTo(array, arrayIndex);
    }

    public bool Remove(ApplicationProperty applicationProperty)
    {
      // Removes whatever property is stored under this name, even if it is a different instance.
      return _applicationProperties.Remove(applicationProperty.Name);
    }

    public bool Remove(string propertyName)
    {
      return _applicationProperties.Remove(propertyName);
    }

    public IEnumerator<ApplicationProperty> GetEnumerator()
    {
      return _applicationProperties.Values.GetEnumerator();
    }

    bool ICollection<ApplicationProperty>.IsReadOnly
    {
      get { return false; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }
}
