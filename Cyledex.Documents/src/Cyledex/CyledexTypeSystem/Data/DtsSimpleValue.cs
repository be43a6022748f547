using System;
using System.Runtime.InteropServices;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
	[ComVisible(true)]
	public sealed class DtsSimpleValue : DtsValueBase
	{
		#region Constructors and Destructors

		internal DtsSimpleValue(SimpleType simpleType, object clrValue)
			: base(simpleType)
		{
			SetClrValue(clrValue);
			// Must run after SetClrValue, because the check reads ClrValue and may replace it with
			// a normalised value.
			CheckSimpleType();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The cast holds because the only constructor passes a SimpleType to the base.
		/// </summary>
		public new SimpleType Type
		{
			get
			{
				return (SimpleType) base.Type;
			}
		}

		public object ClrValue
		{
			get { return m_clrValue; }
		}

		#endregion

		#region Methods

		private void SetClrValue(object clrValue)
		{
			m_clrValue = clrValue;
		}

		private void CheckSimpleType()
		{
			// A null value is accepted for every kind and stays unassigned.
			if (ClrValue == null)
				return;

			switch (Type.SimpleKind)
			{
				case SimpleTypeKind.Text:
					if (!(ClrValue is string))
						throw new Exception(
							string.Format("Attempting to assign '{0}' to a variable known to be of type 'string'.",
							              ClrValue.GetType()));
					break;
				case SimpleTypeKind.Number:
					try
					{
						// Every Number is stored as decimal, so an int 5 and a double 5.0 both
						// become 5m and later compare equal. Values Convert cannot handle, such as
						// non-numeric text or out-of-range doubles, fail here.
						SetClrValue(Convert.ToDecimal(ClrValue));
					}
					catch (Exception ex)
					{
						throw new Exception(string.Format("Can't convert assigned value to be of type 'decimal'."), ex);
					}
					break;
				case SimpleTypeKind.Boolean:
					if (!(ClrValue is bool || ClrValue is bool?))
						throw new Exception(
							string.Format("Attempting to assign '{0}' to a variable known to be of type 'bool'.",
							              ClrValue.GetType()));
					SetClrValue((bool)ClrValue);
					break;
				case SimpleTypeKind.DateTime:
					if (!(ClrValue is DateTime || ClrValue is DateTime?))
						throw new Exception(
							string.Format("Attempting to assign '{0}' to a variable known to be of type 'DateTime'.",
							              ClrValue.GetType()));
					SetClrValue((DateTime) ClrValue);
					break;
				case SimpleTypeKind.Binary:
					if (!(ClrValue is byte[] || ClrValue is System.IO.Stream))
						throw new Exception(
							string.Format("Attempting to assign '{0}' to a variable known to be of type 'byte[]'.",
							              ClrValue.GetType()));
					break;
				default:
					// Only the five kinds above can hold a value.
					throw new Exception(string.Format("Simple type '{0}' may not be assigned.", Type.SimpleKind));
			}
		}

		#endregion


		#region Overrides

		/// <summary>
		/// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override string ToString()
		{
			if (ClrValue == null)
				return "[unassigned]";

			return ClrValue.ToString();
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (!(obj is DtsSimpleValue))
				return false;

			// An unassigned value never equals anything, not even another unassigned value or
			// itself.
			if (ClrValue == null)
				return false;

			// Values are compared by their own Equals. Decimals compare by value (1.0m equals 1m),
			// while byte arrays compare by reference.
			return ClrValue.Equals(((DtsSimpleValue) obj).ClrValue);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override int GetHashCode()
		{
			return ClrValue != null ? ClrValue.GetHashCode() : base.GetHashCode();
		}

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="value1">The value1.</param>
		/// <param name="value2">The value2.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator ==(DtsSimpleValue value1, DtsSimpleValue value2)
		{
			// Casting to object keeps these null tests from calling this operator again.
			if ((object) value1 == null & (object) value2 == null)
				return true;

			if ((object) value1 == null)
				return false;

			return value1.Equals(value2);
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="value1">The value1.</param>
		/// <param name="value2">The value2.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator !=(DtsSimpleValue value1, DtsSimpleValue value2)
		{
			return !(value1 == value2);
		}

		#endregion

		private object m_clrValue;
	}
}
