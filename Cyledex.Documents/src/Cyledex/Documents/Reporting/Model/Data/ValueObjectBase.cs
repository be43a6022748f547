using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Documents.Reporting.Reporting.Resources;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.Documents.Reporting.Model.Data
{
	/// <summary>
	/// Represents the result of an expression under the legacy object model.
	/// </summary>
	[ComVisible(true)]
	public abstract class ValueObjectBase
	{
		object _originalValue;

		/// <summary>
		/// See the <see cref="IBindingSource.DataKind"/> property for details on the inherited members of this class.
		/// </summary>
		public abstract DataKind DataKind
		{
			get;
		}

		/// <summary>
		/// Gets the type of the data held by the value object.
		/// </summary>
		public abstract Type DataType
		{
			get;
		}

		/// <summary>
		/// See the <see cref="IBindingSource.Value"/> property for details on the inherited members of this class.
		/// </summary>
		public abstract object Value
		{
			get;
		}

		/// <summary>
		/// Gets the final value that will be used in the evaluated script or expression instead of a pure reference to a value or a binding.
		/// </summary>
		protected internal abstract object FinalValue
		{
			get;
		}

		/// <summary>
		/// Gets whether the value is a group.
		/// </summary>
		protected abstract bool IsValueGroup
		{
			get;
		}

		internal abstract ValueObjectBase GroupItems(DocumentGenerator ownerGenerator, IList<BindingBase> bindingsOnPath, DataContext currentDataContext, DataSourceBase dataSourceToUpdate);

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueObjectBase"/> class.
		/// </summary>
		/// <param name="originalValue">The original value of the value object.</param>
		public ValueObjectBase(object originalValue)
		{
			SetOriginalValue(originalValue);
		}

		/// <summary>
		/// Gets a reference to the original value object.
		/// </summary>
		protected object OriginalValue
		{
			get
			{
				return _originalValue;
			}
		}

		private void SetOriginalValue(object value)
		{
			_originalValue = value;
		}

		internal bool IsEnumerable()
		{
			return this.Value is IEnumerable;
		}

		/// <summary>
		/// Gets the name of the CLR type of the wrapped value.
		/// </summary>
		internal virtual string GetTypeName()
		{
			if (Value == null)
			{
				return "<null>";
			}
			return Value.GetType().FullName;
		}

		/// <summary>
		/// dataType is used only for Xml; the other kinds ignore it.
		/// </summary>
		internal static ValueObjectBase Create(DataKind dataKind, object value, Type dataType = null)
		{
			switch (dataKind)
			{
				case DataKind.DotNetObject:
					return new DotNetObject.ValueObject(value);
				case DataKind.Xml:
					return new Xml.ValueObject(value, dataType);
				case DataKind.DtsObject:
					return new DtsObject.ValueObject(value);
				default:
					throw new Exception(string.Format(ReportingTextResources.VOF_UnsupportedDataKind_1, dataKind.ToString()));
			}
		}

		internal static ValueObjectBase CreateWithoutType(object value, DataKind dataKind)
		{
			return Create(dataKind, value);
		}

		/// <summary>
		/// The kind and data type are taken from the first item. The result wraps an array of the
		/// items' original values, not of their Value. A null or empty sequence gives null. The
		/// sequence is enumerated more than once, so a lazy source is evaluated repeatedly.
		/// </summary>
		internal static ValueObjectBase CreateFromItems(IEnumerable<ValueObjectBase> valueOjbects)
		{
			if (valueOjbects == null || valueOjbects.Count() == 0)
			{
				return null;
			}

			return ValueObjectBase.Create(valueOjbects.First().DataKind, valueOjbects.Select(value => value.OriginalValue).ToArray(), valueOjbects.First().DataType);
		}

		/// <summary>
		/// Each element is wrapped with this object's kind and data type. The Select is deferred,
		/// so wrapping happens only while the result is enumerated.
		/// </summary>
		internal virtual IEnumerable<ValueObjectBase> EnumerateValues()
		{
			if (!this.IsEnumerable())
			{
				throw new Exception(ReportingTextResources.ISTE_NONENUMERABLE_VALUE_OBJECTYPE_MEMBER);
			}

			return ((IEnumerable)this.Value).Cast<object>().Select(value => CreateValueObject(value));
		}

		private ValueObjectBase CreateValueObject(object value)
		{
			return ValueObjectBase.Create(this.DataKind, value, DataType);
		}
	}
}
