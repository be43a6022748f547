using System;
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel
{
    /// <summary>
    /// Editable list base; items must derive from Entity so they take part in undo and rule
    /// checking.
    /// </summary>
    [Serializable()]
    public class EntityList<L, E> : BusinessListBase<L, E>
        where L : EntityList<L, E>  //must be declared like this
        where E : Entity<E> //must be declared like this
    { }
}
