/*
 * Resolves a dot-separated path against a plain CLR object by reflection and wraps whatever it
 * reaches as a DotNetObject value object. Each step reads a public instance field or property from
 * the value reached so far, starting from the source's value object. BindingBase.GetResult calls
 * OnGetResult only when Source and its ValueObject are set and Path is non-empty, and caches the
 * outcome. A null met along the way ends the walk with a successful null result. An unknown member
 * name fails the binding with a message.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Cyledex.Word.Model.Data.DotNetObject
{
    /// <summary>Provides data binding capabilities for Cyledex.Word object model over the .NET CLR object model.</summary>
    public class Binding : BindingBase
    {
        #region Constructors
        internal Binding()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>Specifies that <c>DotNetObject</c> is the default data source type for the framework.</summary>
        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }
        #endregion

        #region Protected Methods
        /// <exclude/>
        protected override void OnGetResult(out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
        {
            // An empty path binds to the source value object itself, with no reflection.
            if (string.IsNullOrEmpty(Path))
            {
                bindingResultValueObject = Source.ValueObject;
                isFound = true;
                errorMessage = null;
                return;
            }

            string path = Path;
            // For example, "Customer.Address.City" gives three steps. An empty segment, as in
            // "a..b", is looked up as a member named "" and fails.
            string[] fields = path.Split('.');

            object currentValue = this.Source.ValueObject.Value;
            for (int i = 0; i < fields.Length; i++)
            {
                // A null value stops the walk early. The method still reports success and yields a
                // null value object.
                if (currentValue == null)
                {
                    currentValue = null;
                    break;
                }

                string fieldName = fields[i];
                // Fields and properties are matched by exact, case-sensitive name across the type
                // hierarchy. If more than one member matches, the first one wins.
                MemberInfo fi = currentValue.GetType().GetMember(fieldName, MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy).FirstOrDefault();
                if (fi == null)
                {
                    bindingResultValueObject = null;
                    isFound = false;
                    errorMessage = string.Format(@"Type {0} does not contain member {1}", currentValue.GetType(), fieldName);
                    return;
                }



                if (fi is PropertyInfo)
                {
                    // For typed data rows, a value-type property paired with an Is<Name>Null()
                    // method reporting true is treated as null instead of being read.
                    if (currentValue.GetType().BaseType.FullName.Equals(@"System.Data.DataRow") && DataObjectPropertyIsNull(currentValue, (PropertyInfo)fi))
                    {
                        // Breaking here skips any remaining steps, so a path that runs through a
                        // null row column resolves to a successful null.
                        currentValue = null;
                        break;
                    }
                    currentValue = ((PropertyInfo)fi).GetValue(currentValue, null);
                }
                else
                {
                    currentValue = ((FieldInfo)fi).GetValue(currentValue);
                }
            }

            // The final value, including null, is wrapped as a DotNetObject value object.
            bindingResultValueObject = ValueObjectBase.Create(DataKind.DotNetObject, currentValue, null);
            isFound = true;
            errorMessage = null;
        }

        /// <summary>
        /// Only value-type properties are checked. A reference-type property returns false. For a
        /// property named Amount, this looks for a public parameterless IsAmountNull() that returns
        /// bool and uses its result. Without such a method, the value is read normally.
        /// </summary>
        private bool DataObjectPropertyIsNull(object owner, PropertyInfo propInfo)
        {
            if (!propInfo.PropertyType.IsValueType)
            {
                return false;
            }

            string isNullMemberName = @"Is" + propInfo.Name + @"Null";
            MethodInfo mi = owner.GetType().GetMethod(isNullMemberName, Type.EmptyTypes);
            if (mi != null && mi.ReturnType == typeof(bool))
            {
                return (bool)mi.Invoke(owner, null);
            }
            return false;
        }
        #endregion
    }
}
