using System;
using System.Collections;
using System.Collections.Generic;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a set of headers and footers that can appear within a document <see cref="Section"/>.
    /// </summary>
    /// <remarks>
    /// You can use the <see cref="HeaderFooterSet"/> instance to manually set a particular type of header or footer within the document section.<br />
    /// The meaning of <see cref="HeaderFooter"/> types is shown under the <see cref="HeaderFooterType"/> enumeration.
    /// </remarks>
    public class HeaderFooterSet : DocumentObject, IEnumerable<KeyValuePair<HeaderFooterType, HeaderFooter>>
    {
        /// <summary>
        /// The internal constructor means only this assembly can create a set. Callers get one from
        /// their owner and fill its slots.
        /// </summary>
        internal HeaderFooterSet()
        {
        }

        internal static readonly PropertyKey<HeaderFooter> HeaderDefaultKey = CreateProperty((HeaderFooterSet o) => o.HeaderDefault);
        internal static readonly PropertyKey<HeaderFooter> HeaderFirstPageKey = CreateProperty((HeaderFooterSet o) => o.HeaderFirstPage);
        internal static readonly PropertyKey<HeaderFooter> HeaderEvenPagesKey = CreateProperty((HeaderFooterSet o) => o.HeaderEvenPages);
        internal static readonly PropertyKey<HeaderFooter> FooterDefaultKey = CreateProperty((HeaderFooterSet o) => o.FooterDefault);
        internal static readonly PropertyKey<HeaderFooter> FooterFirstPageKey = CreateProperty((HeaderFooterSet o) => o.FooterFirstPage);
        internal static readonly PropertyKey<HeaderFooter> FooterEvenPagesKey = CreateProperty((HeaderFooterSet o) => o.FooterEvenPages);

        /// <summary>
        /// Gets or sets the content of headerFooterType.
        /// </summary>
        public HeaderFooter this[HeaderFooterType headerFooterType]
        {
            get
            {
                switch (headerFooterType)
                {
                    case HeaderFooterType.HeaderDefault:
                        return HeaderDefault;
                    case HeaderFooterType.HeaderFirstPage:
                        return HeaderFirstPage;
                    case HeaderFooterType.HeaderEvenPages:
                        return HeaderEvenPages;
                    case HeaderFooterType.FooterDefault:
                        return FooterDefault;
                    case HeaderFooterType.FooterFirstPage:
                        return FooterFirstPage;
                    case HeaderFooterType.FooterEvenPages:
                        return FooterEvenPages;
                    default:
                        // This is reached only for a value outside the six named members, such as
                        // an integer cast to HeaderFooterType.
                        throw new Exception(String.Format("{0}##{[CC:1]} #is not supported", typeof(HeaderFooterType), headerFooterType));
                }
            }
            set
            {
                switch (headerFooterType)
                {
                    case HeaderFooterType.HeaderDefault:
                        HeaderDefault = value;
                        break;
                    case HeaderFooterType.HeaderFirstPage:
                        HeaderFirstPage = value;
                        break;
                    case HeaderFooterType.HeaderEvenPages:
                        HeaderEvenPages = value;
                        break;
                    case HeaderFooterType.FooterDefault:
                        FooterDefault = value;
                        break;
                    case HeaderFooterType.FooterFirstPage:
                        FooterFirstPage = value;
                        break;
                    case HeaderFooterType.FooterEvenPages:
                        FooterEvenPages = value;
                        break;
                    default:
                        // This guards setting the same way the getter guards reading, so an
                        // unknown type is never stored silently.
                        throw new Exception(String.Format("{0}##{[CC:1]} #is not supported", typeof(HeaderFooterType), headerFooterType));
                }
            }
        }

        /// <summary>
        /// Gets or sets the content of Default Header.
        /// </summary>
        /// <remarks>
        /// Default Header is rendered on all pages except for Even Pages or First Page (if overridden by other headers).
        /// </remarks>
        public HeaderFooter HeaderDefault
        {
            get
            {
                return GetValue(HeaderDefaultKey);
            }
            set
            {
                SetValue(HeaderDefaultKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the content of First Page Header.
        /// </summary>
        /// <remarks>
        /// First Page Header is rendered only at the first page of its owner <see cref="Section"/>.
        /// </remarks>
        public HeaderFooter HeaderFirstPage
        {
            get
            {
                return GetValue(HeaderFirstPageKey);
            }
            set
            {
                SetValue(HeaderFirstPageKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the content of Even Header.
        /// </summary>
        /// <remarks>
        /// Even Headers are rendered on all pages where page number is even.
        /// </remarks>
        public HeaderFooter HeaderEvenPages
        {
            get
            {
                return GetValue(HeaderEvenPagesKey);
            }
            set
            {
                SetValue(HeaderEvenPagesKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the content of Default Footer.
        /// </summary>
        /// <remarks>
        /// Default Footer is rendered on all pages except for Even Pages or First Page (if overridden by other footers).
        /// </remarks>
        public HeaderFooter FooterDefault
        {
            get
            {
                return GetValue(FooterDefaultKey);
            }
            set
            {
                SetValue(FooterDefaultKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the content of First Page Footer.
        /// </summary>
        /// <remarks>
        /// First Page Footer is rendered only at the first page of its owner <see cref="Section"/>.
        /// </remarks>
        public HeaderFooter FooterFirstPage
        {
            get
            {
                return GetValue(FooterFirstPageKey);
            }
            set
            {
                SetValue(FooterFirstPageKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the content of Even Footer.
        /// </summary>
        /// <remarks>
        /// Even Footers are rendered on all pages where page number is even.
        /// </remarks>
        public HeaderFooter FooterEvenPages
        {
            get
            {
                return GetValue(FooterEvenPagesKey);
            }
            set
            {
                SetValue(FooterEvenPagesKey, value);
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A System.IEnumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<KeyValuePair<HeaderFooterType, HeaderFooter>> GetEnumerator()
        {
            HeaderFooter headerDefault, headerFirstPage, headerEvenPages, footerDefault, footerFirstPage, footerEvenPages;
            if (TryGetValue(HeaderDefaultKey, out headerDefault) && headerDefault != null)
            {
                yield return new KeyValuePair<HeaderFooterType, HeaderFooter>(HeaderFooterType.HeaderDefault, headerDefault);
            }

            if (TryGetValue(HeaderFirstPageKey, out headerFirstPage) && headerFirstPage != null)
            {
                yield return new KeyValuePair<HeaderFooterType, HeaderFooter>(HeaderFooterType.HeaderFirstPage, headerFirstPage);
            }

            if (TryGetValue(HeaderEvenPagesKey, out headerEvenPages) && headerEvenPages != null)
            {
                yield return new KeyValuePair<HeaderFooterType, HeaderFooter>(HeaderFooterType.HeaderEvenPages, headerEvenPages);
            }

            if (TryGetValue(FooterDefaultKey, out footerDefault) && footerDefault != null)
            {
                yield return new KeyValuePair<HeaderFooterType, HeaderFooter>(HeaderFooterType.FooterDefault, footerDefault);
            }

            if (TryGetValue(FooterFirstPageKey, out footerFirstPage) && footerFirstPage != null)
            {
                yield return new KeyValuePair<HeaderFooterType, HeaderFooter>(HeaderFooterType.FooterFirstPage, footerFirstPage);
            }

            if (TryGetValue(FooterEvenPagesKey, out footerEvenPages) && footerEvenPages != null)
            {
                yield return new KeyValuePair<HeaderFooterType, HeaderFooter>(HeaderFooterType.FooterEvenPages, footerEvenPages);
            }
        }

        /// <summary>
        /// The non-generic version hands off to the generic one, so both enumerate the same entries
        /// in the same order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
