using System;
using Cyledex.Dml;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Defines a pair of parent and child fields used for matching objects in a parent-child relationship.
    /// </summary>
    public class ParentChildFieldPair : ManagedObject
    {
        /// <summary>
        /// The DML property for the <see cref="ParentField"/> property.
        /// </summary>
        public static readonly ManagedProperty<String> ParentFieldProperty
            = RegisterProperty<ParentChildFieldPair, String>(o => o.ParentField);

        /// <summary>
        /// The DML property for the <see cref="ChildField"/> property.
        /// </summary>
        public static readonly ManagedProperty<String> ChildFieldProperty
            = RegisterProperty<ParentChildFieldPair, String>(o => o.ChildField);

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentChildFieldPair"/> class.
        /// </summary>
        public ParentChildFieldPair()
        {
        }

        /// <summary>
        /// Gets or sets the name of the ID field on the parent object.
        /// </summary>
        public String ParentField
        {
            // Name of a key field read on each parent; its position in the pair list must line up
            // with ChildField.
            get { return GetValue(ParentFieldProperty); }
            set { SetValue(ParentFieldProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the ID field on the child object that is a foreign key to the <see cref="ParentField"/> field of the parent object.
        /// </summary>
        public String ChildField
        {
            // Values are compared by equality with the parent value at the same index; every pair
            // must match for a link.
            get { return GetValue(ChildFieldProperty); }
            set { SetValue(ChildFieldProperty, value); }
        }
    }
}
