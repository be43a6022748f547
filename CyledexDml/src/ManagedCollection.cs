using System.Collections.ObjectModel;

namespace Cyledex.Dml
{
    /// <summary>
    /// A collection owned by a <see cref="ManagedObject"/>: its items are the owner's logical children.
    /// </summary>
    public class ManagedCollection<T> : ObservableCollection<T> where T : ManagedObject
    {
        private readonly ManagedObject _owner;

        public ManagedCollection(ManagedObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            // Items that failed to deserialize come in as null and stay outside the logical tree.
            if (item != null)
            {
                _owner.AddLogicalChild(item);
            }
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            RemoveChild(this[index]);
            if (item != null)
            {
                _owner.AddLogicalChild(item);
            }
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            RemoveChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                RemoveChild(item);
            }
            base.ClearItems();
        }

        private void RemoveChild(T item)
        {
            if (item != null)
            {
                _owner.RemoveLogicalChild(item);
            }
        }
    }
}
