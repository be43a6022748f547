using System;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Dml;
using Cyledex.Dml.Annotations;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Populates the specified navigation fields on a parent and child object.
    /// </summary>
    [ContentProperty("ParentChildFieldPairs")]
    public class BuildRelationshipCommand : Command
    {
        /// <summary>
        /// The DML property for the <see cref="ParentObject"/> property.
        /// </summary>
        public static readonly ManagedProperty<DtsObject> ParentObjectProperty = RegisterProperty<BuildRelationshipCommand, DtsObject>(o => o.ParentObject);

        /// <summary>
        /// The DML property for the <see cref="ParentList"/> property.
        /// </summary>
        public static readonly ManagedProperty<DtsList> ParentListProperty = RegisterProperty<BuildRelationshipCommand, DtsList>(o => o.ParentList);

        /// <summary>
        /// The DML property for the <see cref="ChildList"/> property.
        /// </summary>
        public static readonly ManagedProperty<DtsList> ChildListProperty = RegisterProperty<BuildRelationshipCommand, DtsList>(o => o.ChildList);

        /// <summary>
        /// The DML property for the <see cref="ParentNavigationField"/> property.
        /// </summary>
        public static readonly ManagedProperty<String> ParentNavigationFieldProperty
            = RegisterProperty<BuildRelationshipCommand, String>(o => o.ParentNavigationField);

        /// <summary>
        /// The DML property for the <see cref="ChildNavigationField"/> property.
        /// </summary>
        public static readonly ManagedProperty<String> ChildNavigationFieldProperty
            = RegisterProperty<BuildRelationshipCommand, String>(o => o.ChildNavigationField);

        /// <summary>
        /// The DML property for the <see cref="RelationshipType"/> property.
        /// </summary>
        public static readonly ManagedProperty<RelationshipType> RelationshipTypeProperty
            = RegisterProperty<BuildRelationshipCommand, RelationshipType>(o => o.RelationshipType);

        /// <summary>
        /// Created once in the constructor and exposed read-only, so the pairs can be filled but
        /// the collection itself is never swapped.
        /// </summary>
        private ManagedCollection<ParentChildFieldPair> _parentChildFieldPairs;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildRelationshipCommand"/> class.
        /// </summary>
        public BuildRelationshipCommand()
        {
            _parentChildFieldPairs = new ManagedCollection<ParentChildFieldPair>(this);
        }

        /// <summary>
        /// Gets or sets the parent object on which the navigation field should be populated.
        /// </summary>
        public DtsObject ParentObject
        {
            get { return GetValue(ParentObjectProperty); }
            set { SetValue(ParentObjectProperty, value); }
        }

        /// <summary>
        /// Gets or sets the list of parent objects on which the navigation field should be populated.
        /// </summary>
        public DtsList ParentList
        {
            get { return GetValue(ParentListProperty); }
            set { SetValue(ParentListProperty, value); }
        }

        /// <summary>
        /// Gets or sets a list of child objects, the related objects in which should be populated.
        /// </summary>
        public DtsList ChildList
        {
            get { return GetValue(ChildListProperty); }
            set { SetValue(ChildListProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the navigation field to fill
        /// on the <see cref="ParentObject"/> or on each object of the <see cref="ParentList"/>.
        /// </summary>
        public String ParentNavigationField
        {
            get { return GetValue(ParentNavigationFieldProperty); }
            set { SetValue(ParentNavigationFieldProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the navigation field to fill on each of the <see cref="DtsObject"/> elements of the <see cref="ChildList"/>.
        /// </summary>
        public String ChildNavigationField
        {
            get { return GetValue(ChildNavigationFieldProperty); }
            set { SetValue(ChildNavigationFieldProperty, value); }
        }

        /// <summary>
        /// Gets or sets the relationship type.
        /// </summary>
        public RelationshipType RelationshipType
        {
            get { return GetValue(RelationshipTypeProperty); }
            set { SetValue(RelationshipTypeProperty, value); }
        }

        /// <summary>
        /// Gets the parent-child field pairs used to find the match.
        /// </summary>
        public ManagedCollection<ParentChildFieldPair> ParentChildFieldPairs
        {
            get { return _parentChildFieldPairs; }
        }

        /// <summary>
        /// Called by <see cref="ExecutionNode.Execute"/> when the node may execute.
        /// </summary>
        /// <param name="context">The execution context.</param>
        protected override void OnExecute(ExecutionContext context)
        {
            // Checked first because matching reads named fields from each child, which only
            // complex objects have; ChildList must be set or this line throws.
            if (!(((ListType)ChildList.Type).ElementType is ComplexType))
            {
                context.AddError(String.Format("Child list '{0}' must be a list of complex objects.", ChildList.Type.ToString()));
                return;
            }            

            // Exactly one of ParentList or ParentObject must be set; both set is an error, as is
            // neither.
            if (ParentList != null && ParentObject != null)
            {
                context.AddError("The execution of the 'FillNavigationFieldsCommand' command failed. Either 'ParentList' or 'ParentObject' must be set, but not both.");
                return;
            }

            if (ParentList != null)
            {
                // Each parent is matched against the whole child list, so the cost is parents
                // times children times key pairs.
                foreach (DtsObject parentObject in ParentList)
                {
                    FillNavigationFieldsForParentObject(parentObject);
                }
            }
            else if (ParentObject != null)
            {
                FillNavigationFieldsForParentObject(ParentObject);
            }
            else
            {
                context.AddError("The execution of the 'FillNavigationFieldsCommand' command failed. Either 'ParentList' or 'ParentObject' must be set.");
                return;
            }
        }

        /// <summary>
        /// Matches children to one parent by comparing every key pair and fills the navigation
        /// fields on both sides.
        /// </summary>
        private void FillNavigationFieldsForParentObject(DtsObject parentObject)
        {
            FieldValue navFieldValue = parentObject.GetFieldValue(ParentNavigationField);
            // A list-typed parent field collects every matching child; any other type takes only
            // the first match.
            Boolean parentFieldIsList = (navFieldValue.FieldInfo.FieldType is ListType);

            // Parent key values are read once up front and reused for every child. With no pairs
            // the array is empty and every child matches.
            DtsValueBase[] parentIdValues = new DtsValueBase[ParentChildFieldPairs.Count];

            for (int parentIdIdx = 0; parentIdIdx < ParentChildFieldPairs.Count; parentIdIdx++)
            {
                FieldValue parentIdValue = parentObject.GetFieldValue(ParentChildFieldPairs[parentIdIdx].ParentField);

                parentIdValues[parentIdIdx] = parentIdValue.Value;
            }

            foreach (DtsObject childObject in ChildList)
            {
                Boolean match = true;

                for (int parentIdIdx = 0; parentIdIdx < ParentChildFieldPairs.Count; parentIdIdx++)
                {
                    FieldValue childIdValue = childObject.GetFieldValue(ParentChildFieldPairs[parentIdIdx].ChildField);

                    // Object.Equals treats two null keys as equal, so a parent and child with both
                    // keys null are linked.
                    if (!Object.Equals(parentIdValues[parentIdIdx], childIdValue.Value))
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    // The child back-reference is optional; an empty or null ChildNavigationField
                    // sets only the parent side.
                    if (!String.IsNullOrEmpty(ChildNavigationField))
                    {
                        childObject.GetFieldValue(ChildNavigationField).Value = parentObject;   //set navigation field of child, to the parent
                    }

                    if (parentFieldIsList)
                    {
                        FieldValue parentFieldValue = parentObject.GetFieldValue(ParentNavigationField);    //navigation field of parent that should point to the child or be null

                        DtsList childList = parentFieldValue.Value as DtsList;

                        // The list is made lazily on the first match, so a parent with no matching
                        // children keeps a null field, not an empty list.
                        if (childList == null)
                        {
                            TypeManager tm = parentObject.Type.OwnerTypeManager;
                            // The list type is built from the child's runtime type and registered
                            // in the parent type's manager.
                            childList = tm.GetOrAddListType(childObject.Type).CreateInstance();
                            parentFieldValue.Value = childList;
                        }

                        childList.AddItem(childObject);     //...set the reference to the child
                    }
                    else
                    {
                        parentObject.GetFieldValue(ParentNavigationField).Value = childObject;
                        // A single-valued parent field stops at the first match, so later matching
                        // children get no back-reference either.
                        break;
                    }
                }
            }
        }
    }
}
