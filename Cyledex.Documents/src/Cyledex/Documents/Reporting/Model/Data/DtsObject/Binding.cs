/*
 * Resolves a dot-separated path against a DTS object source and wraps the final value as a DTS
 * value object. Each component steps from the current object into a named field. A leading '@'
 * component instead reads a query parameter kept by the DTS data source. A malformed component, a
 * non-object step or an unknown name ends the lookup with isFound false and a formatted message.
 */
using System;
using Cyledex.Documents.Reporting.Reporting.Resources;
using System.Runtime.InteropServices;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.Documents.Reporting.Model.Data.DtsObject
{
	/// <summary>Represents a script element that binds one of the document fields to a property from a DTS object model.</summary>
	[ComVisible(true)]
	public class Binding : BindingBase
	{
		internal Binding(DocumentGenerator ownerGenerator) : base(ownerGenerator) {}

		/// <exclude/>
		public override DataKind DataKind 
		{
			get { return DataKind.DtsObject; }
		}

		/// <exclude/>
		protected override void OnGetResult(DataContext currentDataContext, out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
		{
			// With no path, the binding yields the source's own value object, so the whole object
			// passes through.
			if (string.IsNullOrEmpty(this.Path))
			{
				bindingResultValueObject = this.Source.ValueObject;
				isFound = true;
				errorMessage = null;
				return;
			}

			var pathElements = this.Path.Split('.');

			DtsValueBase valueObject = ((ValueObject)this.Source.ValueObject).GetDtsValue();
			
			for (int i = 0; i < pathElements.Length; i++)
			{
				// A null field value ends the walk early and the null is wrapped with isFound
				// true. For example, 'a.b.c' with a null 'b' resolves to null rather than an
				// error.
				if (valueObject == null)
				{
					valueObject = null;
					break;
				}

				var pathElement = pathElements[i];

				// Consecutive or trailing dots, as in 'a..b' or 'a.', give an empty component and
				// fail here.
				if (string.IsNullOrEmpty(pathElement))
				{
					bindingResultValueObject = null;
					isFound = false;
					errorMessage = string.Format(ReportingTextResources.DtsObjectDataBinding_BindingPathHasEmptyComponent, this.Path);
					return;
				}

				var objectValue = valueObject as DtsObjectBase;

				if (objectValue == null)
				{
					bindingResultValueObject = null;
					isFound = false;
					errorMessage = string.Format(ReportingTextResources.DtsObjectDataBinding_BindingPathContainsNonObject_1, this.Path, pathElement, valueObject.Type.Name);
					return;
				}

				if (pathElement[0] == '@')
				{
					// Get document parameter
					pathElement = pathElement.Substring(1);

					if (!(this.Source is DataSource))
					{
						bindingResultValueObject = null;
						isFound = false;
						errorMessage = string.Format(ReportingTextResources.DtsObjectDataBinding_UnsupportedSyntax_1, this.Path);
						return;
					}

					// Parameters are only read as the first component: '@Id' and '@Order.Total'
					// work, but 'x.@Id' is rejected.
					if (i > 0)
					{
						bindingResultValueObject = null;
						isFound = false;
						errorMessage = string.Format(ReportingTextResources.DtsObjectDataBinding_UnsupportedParamAccessSyntax_1, this.Path);
						return;
					}

					if (((DataSource)this.Source).ParameterValues != null)
					{
						if (!((DataSource)this.Source).ParameterValues.TryGetValue(pathElement, out valueObject))
						{
							bindingResultValueObject = null;
							isFound = false;
							errorMessage = string.Format(ReportingTextResources.DtsObjectDataBinding_NonExistentParameter_2, this.Path, pathElement);
							return;
						}
					}
				}
				else
				{ 
					var field = objectValue.TryGetFieldValue(pathElement);

					if (field == null)
					{
						bindingResultValueObject = null;
						isFound = false;
						errorMessage = string.Format(ReportingTextResources.DtsObjectDataBinding_ComponentNotValidForObject_2, valueObject.Type.Name, pathElement);
						return;
					}

					valueObject = field.Value;
				}
			}

			bindingResultValueObject = ValueObjectBase.Create(DataKind.DtsObject, valueObject);
			isFound = true;
			errorMessage = null;
		}
	}
}
