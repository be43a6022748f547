using System;
using Csla;

namespace Cyledex.ReportingServices.Wpf.EntityModel
{
    /// <summary>
    /// Read-only list base; items must derive from EntityInfo so the list and its items share the
    /// read-only model.
    /// </summary>
    [Serializable]
    public class EntityInfoList<L, E> : ReadOnlyListBase<L, E>
        where L : ReadOnlyListBase<L, E>  //must be declared like this
        where E : EntityInfo<E> //must be declared like this
    { }
}
