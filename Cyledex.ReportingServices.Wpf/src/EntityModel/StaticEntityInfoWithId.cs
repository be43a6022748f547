/*
 * Keeps a registry of instances for each closed type T: every constructor call adds the new
 * instance to a static list, and an Id already in that list is rejected. List and GetById first
 * force T's static constructor to run, so any instances T builds during its own static
 * initialization are registered before they are read or searched. GetById returns null for a null
 * id and throws when no registered instance has that Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel
{
    [Serializable]
    public abstract class StaticEntityInfoWithId<T> : EntityInfoWithId<T>
      where T : StaticEntityInfoWithId<T> //must be declared like this
    {
        private static List<T> _list = new List<T>();

        public StaticEntityInfoWithId(int id)
        {
            // The duplicate check runs before Id is set or the instance is added, so a second
            // instance with id 3 throws and the list is left unchanged.
            if (_list.Count(item => item.Id == id) > 0)
                throw new Exception("FixedBusinessObjectInfoWithId.ctor: Object '" + typeof(T).FullName + "' with id '" + id + " already exist.");

            Id = id;
            _list.Add((T)this);
        }

        public static List<T> List
        {
            get
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (T).TypeHandle);
                return _list;
            }
        }

        public static T GetById(int? id)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            if (id == null)
                return null;

            T entity = List.SingleOrDefault(item => item.Id == id);
            if (entity == null)
                throw new Exception("Item of type '" + typeof(T) + "' with ID '" + id + "' not found.");

            return entity;
        }
    }
}
