using System;

namespace Cyledex.Dml.Annotations
{
    /// <summary>
    /// Names the property that receives the child elements written directly inside the element.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Marks a markup extension constructor parameter as the value of the named property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class SetsPropertyAttribute : Attribute
    {
        public SetsPropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Marks a property that is set before the other properties on deserialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DmlSerializationPriorityAttribute : Attribute
    {
    }
}
