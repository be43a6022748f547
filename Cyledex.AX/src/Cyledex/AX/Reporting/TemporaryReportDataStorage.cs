using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.AX.Reporting
{
    public static class TemporaryReportDataStorage
    {
        /// <summary>
        /// Value type holding one stored object; CreationTime is set once at construction and is
        /// the only input to expiry.
        /// </summary>
        private struct TemporaryObjectHolder
        {
            public TemporaryObjectHolder(string dataObjectType, object dataObject)
            {
                CreationTime = DateTime.Now;
                Key = dataObjectType;
                Object = dataObject;
            }

            public DateTime CreationTime { get; }
            public string Key { get; }
            public object Object { get; }
        }

        private static Dictionary<string, TemporaryObjectHolder> _dataObjects = new Dictionary<string, TemporaryObjectHolder>();

        /// <summary>
        /// The first sweep cannot happen until 3700 seconds after the type is first used.
        /// </summary>
        private static DateTime _lastRun = DateTime.Now;

        /// <summary>
        /// Adds a data object to the static temporary storage.
        /// </summary>
        /// <param name="dataObjectType">The type of the data object.</param>
        /// <param name="dataObjectId">The ID of the data object.</param>
        /// <param name="dataObject">The instance of the data object.</param>
        /// <returns>If the data object is added, <c>True</c> is returned; otherwise, <c>False</c></returns>
        public static bool AddDataObject(string dataObjectType, long dataObjectId, object dataObject)
        {
            if (string.IsNullOrWhiteSpace(dataObjectType))
                throw new ArgumentException("Parameter 'dataObjectType' must not be empty.");

            if (dataObjectId < 1)
                throw new ArgumentException("Parameter 'dataObjectKey' must not be 0 or negative.");

            if (dataObject == null)
                throw new ArgumentException("Parameter 'dataObject' must not be null.");

            // Prefix is needed so that we can determine the type of the instance passed or stored without parsing it's XML string
            var key = dataObjectType + dataObjectId.ToString();

            lock (_dataObjects)
            {
                // Cleanup runs inside the lock on every call, because it mutates the shared
                // dictionary and has no lock of its own.
                Cleanup();

                // An existing live entry is never overwritten; the caller gets false and the first
                // object stays.
                if (_dataObjects.ContainsKey(key))
                    return false;

                // The holder's Key must equal the dictionary key, because Cleanup removes entries
                // by holder.Key.
                var holder = new TemporaryObjectHolder(key, dataObject);
                _dataObjects.Add(key, holder);
                return true;
            }
        }

        /// <summary>
        /// Gets an data object from the static temporary storage.
        /// </summary>
        /// <param name="dataObjectType">The type of the data object to get.</param>
        /// <param name="dataObjectId">The ID of the data object to get.</param>
        /// <returns>The instance of the data object being retrieved from the storage or <c>null</c> if not found.</returns>
        public static object GetAndRemoveDataObject(string dataObjectType, long dataObjectId)
        {
            if (string.IsNullOrWhiteSpace(dataObjectType))
                throw new ArgumentException("Parameter 'dataObjectType' must not be empty.");

            if (dataObjectId < 1)
                throw new ArgumentException("Parameter 'dataObjectKey' must not be 0 or negative.");

            var key = dataObjectType + dataObjectId.ToString();
            lock (_dataObjects)
            {
                Cleanup();

                // Lookup and removal happen under one lock, so two callers cannot both receive the
                // same object.
                if (_dataObjects.TryGetValue(key, out var holder))
                {
                    _dataObjects.Remove(key);
                    return holder.Object;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets an data object from the static temporary storage.
        /// </summary>
        /// <param name="dataObjectType">The type of the data object to get.</param>
        /// <param name="dataObjectId">The ID of the data object to get.</param>
        /// <returns>The instance of the data object being retrieved from the storage or <c>null</c> if not found.</returns>
        public static object GetDataObject(string dataObjectType, long dataObjectId)
        {
            if (string.IsNullOrWhiteSpace(dataObjectType))
                throw new ArgumentException("Parameter 'dataObjectType' must not be empty.");

            if (dataObjectId < 1)
                throw new ArgumentException("Parameter 'dataObjectKey' must not be 0 or negative.");

            var key = dataObjectType + dataObjectId.ToString();
            lock (_dataObjects)
            {
                Cleanup();

                // Unlike GetAndRemoveDataObject, the entry stays until it expires, so repeated
                // reads return the same instance.
                if (_dataObjects.TryGetValue(key, out var holder))
                {
                    return holder.Object;
                }

                return null;
            }
        }

        /// <summary>
        /// Removes expired data objects (older than 1 hour) from the static temporary storage.
        /// </summary>
        public static void Cleanup()
        {
            // Sweeps at most once every 3700 seconds, so an entry can outlive its hour by up to
            // about 3700 more seconds before removal.
            if ((DateTime.Now - _lastRun).TotalSeconds < 3700)
                return;

            _lastRun = DateTime.Now;

            List<string> itemsToDelete = null;
            // Expired keys are collected first and removed afterwards, because removing from a
            // Dictionary while enumerating Values throws.
            foreach (TemporaryObjectHolder objectHolder in _dataObjects.Values)
            {
                // Uses local DateTime.Now; a clock or daylight-saving shift changes the computed
                // age.
                if ((DateTime.Now - objectHolder.CreationTime).TotalSeconds > 3600)
                {
                    if (itemsToDelete == null)
                        itemsToDelete = new List<string>();
                    itemsToDelete.Add(objectHolder.Key);
                }
            }

            if (itemsToDelete != null)
            {
                foreach (var key in itemsToDelete)
                {
                    _dataObjects.Remove(key);
                }
            }
        }
    }
}
