using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
    /// <summary>
    /// Represents a repeater element instance.
    /// </summary>
    [ComVisible(true)]
    public abstract class RepeaterElementInstance : CompositeElementInstance
    {
        private IEnumerable _resultCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepeaterElementInstance"/> class.
        /// </summary>
        /// <param name="context">The template execution context.</param>
        /// <param name="declaration">The declaration of the element instance.</param>
        internal RepeaterElementInstance(TemplateExecutionContext context, RepeaterElementModel declaration)
            : base(context, declaration)
        {
        }

        /// <summary>
        /// Returns declaration of this element.
        /// </summary>
        internal RepeaterElementModel GetWrapper()
        {
            return (RepeaterElementModel)base.GetCompositeNode();
        }

        /// <summary>
        /// Gets or sets values returned by the repeater.
        /// </summary>
        public IEnumerable ResultCollection
        {
            get
            {
                // The getter is an iterator block, so this null check runs only when enumeration
                // starts, not when the property is read.
                if (_resultCollection == null)
                {
                    throw new Exception(string.Format(ResourceStrings2.GetString(1197411879), ResultCollection));
                }

                foreach (var item in _resultCollection)
                {
                    // Each item becomes the data of this instance's scope before it is yielded, so
                    // the children processed for the item see it as their data context.
                    GetContext().GetChildScopes().GetAt(0).SetData(item);
                    yield return item;
                }
            }
            set
            {
                _resultCollection = value;
            }
        }

        /// <summary>
        /// Gets the number of items in the underlying collection.
        /// </summary>
        internal IEnumerable GetRawResultCollection() => _resultCollection;

        public int ResultCollectionCount
        {
            get
            {
                if (_resultCollection == null)
                {
                    throw new Exception(string.Format(ResourceStrings2.GetString(1197411879), ResultCollection));
                }

                // Counting walks the collection on its own pass and defines no variable in the
                // scope.
                return _resultCollection.Cast<object>().Count();
            }
        }
    }
}
