using System;
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel
{
    /// <summary>
    /// Editable entity base that re-checks all business rules after a data portal create or fetch,
    /// so a new or loaded object reports its validity at once.
    /// </summary>
    [Serializable()]
    public class Entity<E> : BusinessBase<E>, IEntity
        where E : Entity<E> //must be declared like this
    {
        /// <summary>
        /// Overriden to check rules
        /// </summary>
        protected override void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            // Execute only after create or retrieve
            if ((e.Operation == DataPortalOperations.Create) || (e.Operation == DataPortalOperations.Fetch))
                this.BusinessRules.CheckRules();

            // This here is just formality. When we switched the parameters, we have to call base method not to have a busy pointer in the DataPortalClient
            base.DataPortal_OnDataPortalInvokeComplete(e);
        }



        /// <summary>
        /// Child counterpart of the root hook above; children loaded through the child data portal
        /// get the same rule check after create or fetch.
        /// </summary>
        protected override void Child_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            // Execute only after create or retrieve
            if ((e.Operation == DataPortalOperations.Create) || (e.Operation == DataPortalOperations.Fetch))
                this.BusinessRules.CheckRules();

            // This here is just formality. When we switched the parameters, we have to call base method not to have a busy pointer in the DataPortalClient
            base.Child_OnDataPortalInvokeComplete(e);
        }



        /// <summary>
        /// Checks if current entity is valid
        /// </summary>
        public bool CheckRules()
        {
            // Runs only the object-level rules; the result is read through IsValid, which also
            // reflects child objects.
            this.CheckObjectRules();
            return this.IsValid;
        }

        /// <summary>
        /// Public wrapper so code outside the entity can flag it as changed without touching a
        /// property.
        /// </summary>
        public void MarkDirty()
        {
            base.MarkDirty();
        }
    }
}
