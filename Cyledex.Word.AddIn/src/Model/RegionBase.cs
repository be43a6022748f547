/*
 * Base class for document regions. Each region belongs to one AddInDocument and owns an element
 * list and a content control container built for that document. Subclasses supply the name, the
 * type and how activity is computed. RefreshIsActive pulls that value through GetIsActive into
 * IsActive, which raises a change notification only when the value actually changes.
 */
using Cyledex.Word.AddIn.Model.Data;
using System.Xml.XPath;
using Cyledex.Xml;
using Cyledex.Word.Interop;
using Cyledex.Utility;

namespace Cyledex.Word.AddIn.Model
{
    internal abstract class RegionBase<T> : BusinessObject<T>, IRegion
        where T : RegionBase<T>
    {
        public RegionBase(AddInDocument ownerAddInDocument)
        {
            OwnerAddInDocument = ownerAddInDocument;
            ContentControlContainer = new RegionContentControlContainer(ownerAddInDocument);
        }

        public AddInDocument OwnerAddInDocument { get; private set; }

        public abstract string Name { get; }

        public abstract RegionType Type { get; }

        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value)
                    return;
                _isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        protected abstract bool GetIsActive();

        private ElementList _elements = new ElementList(null);
        public ElementList Elements
        {
            get { return _elements; }
        }

        public RegionContentControlContainer ContentControlContainer { get; private set; }

        /// <summary>
        /// IsActive is not recomputed automatically; callers must invoke this to bring it up to
        /// date.
        /// </summary>
        public void RefreshIsActive()
        {
            IsActive = GetIsActive();
        }

    }
}
