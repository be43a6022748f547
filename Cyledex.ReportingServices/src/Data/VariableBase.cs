using System;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Dml;
using Cyledex.Dml.Annotations;

namespace Cyledex.ReportingServices.Data
{
    /// <summary>
    /// A base class for a scope variable.
    /// </summary>
    public abstract class VariableBase : ManagedObject
    {
        /// <summary>
        /// The DML property for the <see cref="Value"/> property.
        /// </summary>
        public static readonly ManagedProperty<DtsValueBase> ValueProperty
            = RegisterProperty<VariableBase, DtsValueBase>(o => o.Value);

        /// <summary>
        /// The DML property for the <see cref="DefaultValue"/> property.
        /// </summary>
        public static readonly ManagedProperty<DtsValueBase> DefaultValueProperty
            = RegisterProperty<VariableBase, DtsValueBase>(o => o.DefaultValue);

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableBase"/> class.
        /// </summary>
        public VariableBase()
        {
            // Starts as an empty string so ToString and name lookups get a string, not null.
            Name = "";
        }

        /// <summary>
        /// Gets or sets the variable name.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Gets or sets the DTS type of the variable.
        /// </summary>
        public TypeBase Type { get; set; }

        /// <summary>
        /// Gets or sets the value of the variable.
        /// </summary>
        public DtsValueBase Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default value of the variable.
        /// </summary>
        public DtsValueBase DefaultValue
        {
            get { return GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            String value = Name;
            if (Type != null)
            {
                // Example: a variable "Orders" of type "Order" displays as "Orders [Order]";
                // without a type it shows "[????]".
                value += " [" + Type.Name + "]";
            }
            else
            {
                value += " [????]";
            }

            return value;
        }
    }
}
