using System;
using System.Windows;
using System.Windows.Controls;
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel {
	/// <summary>
	/// Entity with identifier
	/// </summary>
	[Serializable()]
	public class EntityInfoWithId<E> : EntityInfo<E> where E : EntityInfoWithId<E> {
		#region Properties

		/// <summary>
		/// Registration of the the Id property for the CSLA databinding support
		/// </summary>
		public static readonly PropertyInfo<int> IdProperty = RegisterProperty<int>(c => c.Id);
		/// <summary>
		/// Gets the entity's unique identifier
		/// </summary>
		public int Id {
			get {
				return GetProperty(IdProperty);
			}
			// Only derived classes set the Id, by loading it.
			protected set {
				LoadProperty(IdProperty, value);
			}
		}
		
		#endregion

		#region Equals

		/// <summary>
		/// Returns a value indicating whether this entity is logically not equal to the other entity
		/// </summary>
		/// <param name="obj1">Left entity to compare</param>
		/// <param name="obj2">Right entity to compare</param>
		public static bool operator !=( EntityInfoWithId<E> obj1, EntityInfoWithId<E> obj2) {
			return !(obj1 == obj2);
		}

		/// <summary>
		/// Returns a value indicating whether this entity is logically equal to the other entity
		/// </summary>
		/// <param name="obj1">Left entity to compare</param>
		/// <param name="obj2">Right entity to compare</param>
		public static bool operator ==( EntityInfoWithId<E> obj1, EntityInfoWithId<E> obj2) {
			// Casts to object so the null checks do not call this operator again and recurse. When
			// obj1 is null, obj2.Equals(obj1) gets null and returns false, so two nulls are equal
			// and one null is not.
			if( (object)obj1 != null)
				return obj1.Equals( obj2);
			else
				return (object)obj2 == null || obj2.Equals( obj1);
		}

		/// <summary>
		/// Returns a value indicating whether this entity is logically equal to object provided
		/// </summary>
		/// <param name="obj">Object to compare</param>
		public override bool Equals(object obj) {
			// Only an instance of E matches, so entities of another kind with the same Id are not
			// equal. Each must also have the same Id, for example 7 and 7.
			if (obj is E)
				return (Id == ((EntityInfoWithId<E>)obj).Id);
			else
				return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current entity.</returns>
		public override int GetHashCode() {
			// Equal entities share an Id, so their hash codes match. Changing Id while the entity
			// is held in a hashed collection leaves it in the wrong bucket.
			return this.Id;
		}

		#endregion
	}
}
