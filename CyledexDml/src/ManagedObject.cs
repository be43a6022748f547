using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cyledex.Dml {

	/// <summary>
	/// Base class for all Dml objects.
	/// </summary>
	public class ManagedObject : INotifyPropertyChanged {

		/// <summary>
		/// Children in the order they were added. Changed only through AddLogicalChild and
		/// RemoveLogicalChild, which also keep each child's LogicalParent in step.
		/// </summary>
		private List<ManagedObject> _logicalChildren = new List<ManagedObject>();
		/// <summary>
		/// Names of properties whose PropertyChanged event is being raised right now. Used to stop
		/// re-entrant notifications for the same property.
		/// </summary>
		private HashSet<string> _suppressedChangeNotificationsForProperties = new HashSet<string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Cyledex.Dml.ManagedObject"/> class.
		/// </summary>
		public ManagedObject() {

		}

		#region INotifyPropertyChanged implementation

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region Logical parent/children

		/// <summary>
		/// Gets the direct parent object of an element.
		/// </summary>
		/// <value>The logical parent.</value>
		protected internal ManagedObject LogicalParent { get; private set; }

		/// <summary>
		/// Gets the direct children of an element.
		/// </summary>
		/// <value>The logical children.</value>
		protected internal IEnumerable<ManagedObject> LogicalChildren {
			get {
				// Returns a copy, so callers can add or remove children while they enumerate the
				// result.
				return _logicalChildren.ToArray();
			}
		}

		#endregion
		#region Property value handling

		private Dictionary<ManagedProperty, object> _propertyValues;
		private Dictionary<ManagedProperty, object> PropertyValues {
			get {
				// Created on first use, so objects that never set a value allocate no dictionary.
				if(_propertyValues == null) {
					_propertyValues = new Dictionary<ManagedProperty, object>();
				}
				return _propertyValues;
			}
		}

		/// <summary>
		/// Called when the the value of a property has changed.
		/// </summary>
		/// <param name="propertyName">The name of the changed property</param>
		/// <remarks>
		/// Raises the <see cref="ManagedObject.PropertyChanged"/> event. Notifications for a property that is already being
		/// reported are suppressed until the handlers for it have returned.
		/// </remarks>
		protected virtual void OnPropertyChanged(string propertyName) {
			// If a handler sets the same property again, the nested value is stored but not
			// reported, which prevents endless recursion.
			if(_suppressedChangeNotificationsForProperties.Contains(propertyName)) {
				return;
			}
			try {
				// The name is added before any handler runs. The finally block removes it even if
				// a handler throws, so later changes are reported again.
				_suppressedChangeNotificationsForProperties.Add(propertyName);
				if(PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			} finally {
				_suppressedChangeNotificationsForProperties.Remove(propertyName);
			}
		}

		/// <summary>
		/// Registers a simple property for a <see cref="ManagedObject"/>-derived class.
		/// </summary>
		/// <typeparam name="P">The type of the property to create</typeparam>
		/// <param name="propertySelector">Expression for the property that has to be registered</param>
		public static ManagedProperty<P> RegisterProperty<O, P>(Expression<Func<O, P>> propertySelector) where O : ManagedObject {
			return ManagedPropertyManager.Register<O, P>(propertySelector);
		}

		/// <summary>
		/// Registers an attached property. This method can be used to extend the behaviour of a <see cref="ManagedObject"/>-derived
		/// class with an additional property.
		/// </summary>
		/// <param name="propertyName">The name of the property to register</param>
		/// <param name="inherits">Whether the property is an <see cref="Cyledex.Dml.InheritingProperty"/> or not.</param>
		public static ManagedProperty<P> RegisterAttachedProperty<O, P>(string propertyName, bool inherits = false) where O : ManagedObject {
			return ManagedPropertyManager.RegisterAttached<O, P>(propertyName, inherits);
		}

		/// <summary>
		/// Gets the value of a property.
		/// </summary>
		/// <returns>
		/// The <see cref="Cyledex.Dml.ManagedProperty"/>'s value.
		/// </returns>
		/// <param name="property">The property to retrieve the value for</param>
		/// <typeparam name="P">The type of the property value. This must be compatible with the property type, otherwise an exception will be thrown.</typeparam>
		public P GetValue<P>(ManagedProperty<P> property) {
			return (P)GetValue((ManagedProperty)property);
		}

		/// <summary>
		/// Gets the value of a property.
		/// </summary>
		/// <returns>
		/// The <see cref="Cyledex.Dml.ManagedProperty"/>'s value.
		/// </returns>
		/// <param name="property">The property to retrieve the value for</param>
		protected internal object GetValue(ManagedProperty property) {
			// Only explicitly set values are stored. An unset property yields its default, which
			// is not stored.
			if(!PropertyValues.ContainsKey(property)) {
				return property.DefaultValue;
			}
			return PropertyValues[property];
		}

		/// <summary>
		/// Sets the value of property.
		/// </summary>
		/// <param name="property">The property to set the value for.</param>
		/// <param name="newValue">The new value for the property.</param>
		/// <typeparam name="P">The type of the property.</typeparam>
		/// <exception cref="System.Exception">Thrown if <paramref name="newValue"/> is not of type, compatible with the type of the property</exception>
		public void SetValue<P>(ManagedProperty<P> property, P newValue) {
			SetValue((ManagedProperty)property, newValue);
		}

		/// <summary>
		/// Sets the value of property.
		/// </summary>
		/// <param name="property">The property to set the value for.</param>
		/// <param name="newValue">The new value for the property.</param>
		/// <exception cref="System.Exception">Thrown if <paramref name="newValue"/> is not of type, compatible with the type of the property</exception>
		protected internal void SetValue(ManagedProperty property, object newValue) {
			var oldValue = GetValue(property);
			// An equal value changes nothing and raises no notification; this includes both values
			// being null. Because the old value may be the default, setting a property to its
			// default while unset is a no-op.
			if((oldValue == null && newValue == null) || (oldValue != null && oldValue.Equals(newValue))) {
				return;
			}
			// The type check runs after the equality check, so only values that actually change
			// are validated; null has no type to check.
			if(newValue != null && !newValue.GetType().IsCastableTo(property.PropertyType)) {
				throw new Exception(string.Format("Value of type '{0}' cannot be assigned to the property '{1}.{2}' of type '{3}'.", newValue.GetType(), this.GetType(), property.Name, property.PropertyType));
			}
			// The value is stored before notifying, so handlers read the new value through
			// GetValue.
			PropertyValues[property] = newValue;
			OnPropertyChanged(property.Name);
		}
		#endregion
		#region Parent/child and tree-like relations

		/// <summary>
		/// Adds a <see cref="ManagedObject" /> to the collection of logical children for this <see cref="ManagedObject" />.
		/// </summary>
		/// <param name="child">The <see cref="ManagedObject" /> that should be added to the logical tree as a child of this object.</param>
		protected internal void AddLogicalChild(ManagedObject child) {
			if(child == null) {
				throw new ArgumentNullException(string.Format("The object of type cannot be added to the parent object because it is 'Null'."));
			}
			// A child has at most one parent. It must be removed from its current parent before it
			// is added elsewhere.
			if(child.LogicalParent != null) {
				throw new Exception(string.Format("The element of type '{0}' cannot be added to the parent object because it is child of another element.", child.GetType()));
			}
			child.LogicalParent = this;
			_logicalChildren.Add(child);
		}

		/// <summary>
		/// Removes the specified <see cref="ManagedObject" /> from the collection of logical children for this <see cref="ManagedObject" />.
		/// </summary>
		/// <param name="child">The <see cref="ManagedObject" /> which should be removed as a logical child of this object.</param>
		protected internal void RemoveLogicalChild(ManagedObject child) {
			if(child == null) {
				throw new ArgumentNullException(string.Format("The element of type cannot be removed from the parent element because it is 'Null'."));
			}
			// Only the current parent can detach a child.
			if(child.LogicalParent != this) {
				throw new Exception(string.Format("The element of type '{0}' cannot be removed from the element because it is child of another element.", child.GetType()));
			}
			_logicalChildren.Remove(child);
			// The parent link is cleared after removal, so the child can be added to another
			// parent afterwards.
			child.LogicalParent = null;
		}


		/// <summary>
		/// Returns the first ancestor of specified type
		/// </summary>
		/// <typeparam name="T">The type of ancestor to find in the logical parent tree.</typeparam>
		public T GetAncestorOrSelf<T>() where T : class {
			// The search starts with this object, so an object that is already a T returns itself.
			// Returns null when nothing on the chain matches.
			ManagedObject obj = this;
			while(obj != null) {
				if(obj is T) {
					// The cast goes through object because T is constrained only to class, which
					// allows interface types unrelated to ManagedObject.
					return (T)(object)obj;
				}
				obj = obj.LogicalParent;
			}
			return null;
		}

		#endregion
		#region Name scope handling

		/// <summary>
		/// Finds the object by name.
		/// </summary>
		/// <returns>
		/// The <see cref="Cyledex.Dml.ManagedObject"/> identified by the specified <paramref name="name"/> or null if no object with such <paramref name="name"/> is found.
		/// </returns>
		/// <param name="name">
		/// The name of the object to look for.
		/// </param>
		public object FindObjectByName(string name) {
			var nameScope = TryGetNameScope();
			// Having no name scope anywhere on the chain throws. A null result comes only from the
			// scope's own lookup.
			if(nameScope == null) {
				throw new Exception(string.Format("No name scope defined for the object '{0}'.", this.GetType()));
			}
			return nameScope.FindObjectByName(name);
		}

		internal NameScope TryGetNameScope() {
			var target = this;
			NameScope nameScope = null;
			// Walks from this object up through its logical parents and stops at the nearest
			// object that has a scope. Only that scope is searched, even if an outer one holds the
			// name.
			while(target != null) {
				nameScope = NameScope.GetNameScope(target);
				if(nameScope != null) {
					break;
				}
				target = target.LogicalParent;
			}
			return nameScope;
		}
		#endregion
	}
}
