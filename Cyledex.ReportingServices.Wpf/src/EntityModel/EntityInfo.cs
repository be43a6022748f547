using System;
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel
{
    /// <summary>
    /// Read-only entity base; the self-referencing constraint is what ReadOnlyBase needs to return
    /// the concrete type.
    /// </summary>
    [Serializable]
    public class EntityInfo<E> : ReadOnlyBase<E>
        where E : EntityInfo<E> //must be declared like this
    { }
}
