using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

// Written from Cyledex.Word's Model/Data/DotNetObject (the same data kind in the older namespace); the types
// are found by these names through reflection.
namespace Cyledex.Documents.Reporting.Model.Data.DotNetObject
{
    /// <summary>Binds to a member path of a .NET object, e.g. "Customer.Address.City".</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Binding : BindingBase
    {
        internal Binding(DocumentGenerator ownerGenerator) : base(ownerGenerator) { }

        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }

        protected override void OnGetResult(DataContext currentDataContext, out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
        {
            object currentValue = Source.ValueObject.Value;
            foreach (string fieldName in Path.Split('.'))
            {
                // A null link ends the walk with a successful null result.
                if (currentValue == null)
                    break;
                MemberInfo member = currentValue.GetType().GetMember(fieldName, MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy).FirstOrDefault();
                if (member == null)
                {
                    bindingResultValueObject = null;
                    isFound = false;
                    errorMessage = string.Format("Type {0} does not contain member {1}", currentValue.GetType(), fieldName);
                    return;
                }
                if (member is PropertyInfo)
                {
                    if (currentValue.GetType().BaseType.FullName.Equals("System.Data.DataRow") && DataObjectPropertyIsNull(currentValue, (PropertyInfo)member))
                    {
                        currentValue = null;
                        break;
                    }
                    currentValue = ((PropertyInfo)member).GetValue(currentValue, null);
                }
                else
                    currentValue = ((FieldInfo)member).GetValue(currentValue);
            }
            bindingResultValueObject = ValueObjectBase.Create(DataKind.DotNetObject, currentValue);
            isFound = true;
            errorMessage = null;
        }

        /// <summary>A value-type property "Age" of a typed data row is null when its IsAgeNull() says so.</summary>
        private bool DataObjectPropertyIsNull(object owner, PropertyInfo propInfo)
        {
            if (!propInfo.PropertyType.IsValueType)
                return false;
            MethodInfo mi = owner.GetType().GetMethod("Is" + propInfo.Name + "Null", Type.EmptyTypes);
            return mi != null && mi.ReturnType == typeof(bool) && (bool)mi.Invoke(owner, null);
        }
    }

    /// <summary>A data source holding a .NET object.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DataSource : DataSourceBase
    {
        internal DataSource()
        {
        }

        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }
    }

    /// <summary>A .NET object as the result of a binding.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ValueObject : ValueObjectBase
    {
        public ValueObject(object originalValue) : base(originalValue)
        {
        }

        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }

        public override Type DataType
        {
            get { return Value != null ? Value.GetType() : null; }
        }

        public override object Value
        {
            get { return OriginalValue; }
        }

        protected internal override object FinalValue
        {
            get { return OriginalValue; }
        }

        protected override bool IsValueGroup
        {
            get { return Value is Group; }
        }

        /// <summary>
        /// Groups the items by the value of the first group binding, evaluated with each item as
        /// its source; items whose key is null each get a group of their own. A key that cannot be
        /// evaluated drops the grouping with a warning.
        /// </summary>
        internal override ValueObjectBase GroupItems(DocumentGenerator ownerGenerator, IList<BindingBase> bindingsOnPath, DataContext currentDataContext, DataSourceBase dataSourceToUpdate)
        {
            BindingBase groupBinding = bindingsOnPath[0];
            if (groupBinding.Source == null)
            {
                ownerGenerator.AddMessage(Severity.Warning, "No data context available for group binding. Group element caption will not be replaced in the generated document.");
                return null;
            }
            ListItemBindingSource source = (ListItemBindingSource)groupBinding.Source;
            Dictionary<object, Group> groups = new Dictionary<object, Group>();
            foreach (ValueObjectBase item in EnumerateValues())
            {
                source.SetValueObject(item);
                groupBinding.Reset();
                BindingResult keyResult = groupBinding.GetResult(currentDataContext);
                if (!keyResult.IsSuccessful)
                {
                    ownerGenerator.AddMessage(Severity.Warning, string.Format("Group element caption could not be replaced in the generated document: {0}", keyResult.ErrorMessage));
                    return null;
                }
                object key = keyResult.ValueObject != null && keyResult.ValueObject.FinalValue != null ? keyResult.ValueObject.FinalValue : new object();
                Group group;
                if (!groups.TryGetValue(key, out group))
                    groups[key] = group = new Group(key);
                group.Add(item.Value);
            }
            return ValueObjectBase.Create(DataKind.DotNetObject, groups.Values.ToArray());
        }

        /// <summary>The items of one group and their key.</summary>
        public class Group : List<object>
        {
            public Group(object key)
            {
                Key = key;
            }

            public object Key { get; private set; }
        }
    }
}
