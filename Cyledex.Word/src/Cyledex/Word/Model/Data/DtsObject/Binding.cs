/*
 * Walks a dot-separated path over Cyledex Type System values and wraps the end value as a
 * DtsObject value object. The walk starts from the source value object's DTS value and steps
 * through the field values of DTS objects by name. A first step starting with '@' reads a
 * parameter from DtsObject.DataSource.ParameterValues instead; DataSource.OnSetValue fills that
 * dictionary from a DrsQueryExecutionResult. A null value reached mid-path ends the walk with a
 * successful null. An empty segment, a non-object step, a misplaced or unknown parameter, or a
 * missing field each fail with a message.
 */
using System;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.Word.Model.Definitions;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.Word.Model.Data.DtsObject
{
    /// <summary>Provides binding capabilities for elements of Cyledex.Word object model over Cyledex Type System.</summary>
    public class Binding : BindingBase
    {
        #region Constructors
        internal Binding()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>Specifies that <c>DtsObject</c> is the data source type for the framework..</summary>
        public override DataKind DataKind
        {
            get { return DataKind.DtsObject; }
        }
        #endregion

        #region Protected Methods
        /// <exclude/>
        protected override void OnGetResult(out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
        {
            if (string.IsNullOrEmpty(Path))
            {
                bindingResultValueObject = Source.ValueObject;
                isFound = true;
                errorMessage = null;
                return;
            }

            string path = Path;
            string[] fields = path.Split('.');

            // Source.ValueObject must be a DtsObject.ValueObject. Its Value turns a plain object
            // array into a DTS list before the cast to DtsValueBase.
            DtsValueBase currentValue = ((ValueObject)Source.ValueObject).GetDtsValue();
            for (int i = 0; i < fields.Length; i++)
            {
                if (currentValue == null)
                {
                    currentValue = null;
                    break;
                }

                string fieldName = fields[i];
                // Catches empty segments, such as those in "a..b" or in a trailing "a.". They are
                // reported as an invalid path rather than a missing member.
                if (string.IsNullOrEmpty(fieldName))
                {
                    bindingResultValueObject = null;
                    isFound = false;
                    errorMessage = string.Format(@"Invalid binding path: {0}", Path);
                    return;
                }

                // This check runs before the '@' test. So even a parameter step requires the root
                // value to be a DTS object.
                DtsObjectBase dtsObject = currentValue as DtsObjectBase;
                if (dtsObject == null)
                {
                    bindingResultValueObject = null;
                    isFound = false;
                    errorMessage = string.Format(@"Binding error: could not get value for path {0} on step {1}: type {2} is not a object type", Path, fieldName, currentValue.Type.Name);
                    return;
                }

                if (fieldName[0] == '@')
                {
                    fieldName = fieldName.Substring(1);

                    // Parameters resolve only when the binding's source is the DtsObject data
                    // source itself. A DataContext or ListItemBindingSource source is rejected.
                    if (!(Source is DataSource))
                    {
                        bindingResultValueObject = null;
                        isFound = false;
                        errorMessage = string.Format(@"Binding error on path {0}: parameter references are only allowed in the context of a document having parameters", Path);
                        return;
                    }

                    // For example, "@Id.Name" is accepted, but "Order.@Id" fails here.
                    if (i > 0)
                    {
                        bindingResultValueObject = null;
                        isFound = false;
                        errorMessage = string.Format(@"Binding error on path {0}: a parameter reference can only be used as the first step of a path", Path);
                        return;
                    }


                    // On a successful lookup, TryGetValue replaces currentValue with the
                    // parameter's value. When ParameterValues is null, the lookup is skipped and
                    // currentValue stays the root value.
                    if (((DataSource)Source).ParameterValues != null &&
                        !((DataSource)Source).ParameterValues.TryGetValue(fieldName, out currentValue))
                    {
                        bindingResultValueObject = null;
                        isFound = false;
                        errorMessage = string.Format(@"Binding error on path {0}: parameter {1} is not passed in the design time data source", Path, fieldName);
                        return;
                    }
                }
                else
                {
                    // A null return means the object has no field of that name. A field whose
                    // value is null ends the walk on the next step.
                    FieldValue fieldValue = dtsObject.TryGetFieldValue(fieldName);
                    if (fieldValue == null)
                    {
                        bindingResultValueObject = null;
                        isFound = false;
                        errorMessage = string.Format(@"Binding error: type {0} does not contain member {1}", currentValue.Type.Name, fieldName);
                        return;
                    }

                    currentValue = fieldValue.Value;
                }
            }

            // The end value, including null, is wrapped as a DtsObject value object.
            bindingResultValueObject = ValueObjectBase.Create(DataKind.DtsObject, currentValue, null);
            isFound = true;
            errorMessage = null;
        }
        #endregion
    }
}
