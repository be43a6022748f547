// Stand-in for CSLA .NET 4.x (not served), namespace Csla: the generic bases, property registration and the data
// portal event types the entity model uses. The work (storage, undo, save) is in Core.cs.
using System;
using System.Linq.Expressions;

namespace Csla
{
    public interface IBusinessBase
    {
    }

    public class PropertyInfo<T>
    {
        public PropertyInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public enum DataPortalOperations
    {
        Create,
        Fetch
    }

    public class DataPortalEventArgs : EventArgs
    {
        public DataPortalEventArgs(DataPortalOperations operation)
        {
            Operation = operation;
        }

        public DataPortalOperations Operation { get; private set; }
    }

    [Serializable]
    public abstract class BusinessBase<T> : Core.BusinessBase where T : BusinessBase<T>
    {
        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> property)
        {
            return new PropertyInfo<P>(GetPropertyName(property));
        }
    }

    [Serializable]
    public abstract class ReadOnlyBase<T> : Core.BindableBase where T : ReadOnlyBase<T>
    {
        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> property)
        {
            return new PropertyInfo<P>(GetPropertyName(property));
        }
    }

    [Serializable]
    public abstract class BusinessListBase<T, C>
    {
    }

    [Serializable]
    public abstract class ReadOnlyListBase<T, C>
    {
    }
}
