using System;
using System.Runtime.InteropServices;
using Cyledex.Documents.Reporting.Reporting.Resources;

namespace Cyledex.Documents.Reporting.Model.Data
{
	/// <summary>
	/// Represents a source of a data binding clause.
	/// </summary>
	[ComVisible(true)]
	public class ImplicitBindingSource : IBindingSource
	{
		DataSourceBase _originDataSource;

		ValueObjectBase _valueObject;

		/// <summary>
		/// The value object is required because DataKind and Value read through it. The origin data
		/// source may be null. The value object is set only here, so it never changes afterwards.
		/// </summary>
		internal ImplicitBindingSource(DataSourceBase originDataSource, ValueObjectBase valueObject)
		{
			if (valueObject == null)
			{
				throw new Exception(ReportingTextResources.IBS_NullParam);
			}

			_originDataSource = originDataSource;
			SetValueObject(valueObject);
		}

		/// <summary>
		/// See the <see cref="IBindingSource.DataKind"/> property for details on the inherited members of this class.
		/// </summary>
		public DataKind DataKind
		{
			get
			{
				return this.ValueObject.DataKind;
			}
		}

		/// <summary>
		/// This is implemented explicitly, so it is reachable only through IBindingSource.
		/// </summary>
		DataSourceBase IBindingSource.OriginDataSource
		{
			get
			{
				return _originDataSource;
			}
		}

		/// <summary>
		/// See the <see cref="IBindingSource.Value"/> property for details on the inherited members of this class.
		/// </summary>
		public object Value
		{
			get
			{
				return this.ValueObject.Value;
			}
		}

		/// <summary>
		/// See the <see cref="IBindingSource.ValueObject"/> property for details on the inherited members of this class.
		/// </summary>
		public ValueObjectBase ValueObject
		{
			get
			{
				return _valueObject;
			}
		}

		private void SetValueObject(ValueObjectBase value)
		{
			_valueObject = value;
		}
	}
}
