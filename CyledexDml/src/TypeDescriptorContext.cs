/*
 * Supplies type converters with a type-descriptor context that knows the object and property being
 * converted. It also registers itself as the ITargetProvider service, so anything resolving
 * services through it can find the target. Container and PropertyDescriptor return null, change
 * notifications do nothing, and Instance reports the target object.
 */
using System.ComponentModel;

namespace Cyledex.Dml
{
    internal class TypeDescriptorContext : ServiceProvider, ITargetProvider, ITypeDescriptorContext
    {
        #region Private fields

        private readonly SerializationContext _serializationContext;
        #endregion
        #region Constructors
        /// <summary>
        /// The serialization context is passed to the base class as well as stored, and this object
        /// is added as the ITargetProvider service.
        /// </summary>
        internal TypeDescriptorContext(SerializationContext serializationContext, object targetObject, string targetPropertyName) :
            base(serializationContext)
        {
            _serializationContext = serializationContext;
            TargetObject = targetObject;
            TargetPropertyName = targetPropertyName;
            AddService(typeof(ITargetProvider), this);
        }
        #endregion

        #region ITargetProvider members

        public object TargetObject {get; private set;}
        public string TargetPropertyName {get; private set;}
        #endregion

        /// <summary>
        /// Free slot for converter error text; nothing here sets or reads it.
        /// </summary>
        public string LastConverterError { get; set; }

        #region ITypeDescriptorContext members

        public IContainer Container
        {
            get
            {
                return null;
            }
        }

        public object Instance
        {
            get
            {
                return TargetObject;
            }
        }

        public void OnComponentChanged() { }

        /// <summary>
        /// Returning false reports that the change cannot proceed.
        /// </summary>
        public bool OnComponentChanging()
        {
            return false;
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
