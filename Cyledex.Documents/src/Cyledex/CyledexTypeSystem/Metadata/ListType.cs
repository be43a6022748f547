using Cyledex.CyledexTypeSystem.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    /// <summary>
    /// Describes a list type.
    /// </summary>
    [ComVisible(true)]
    public sealed class ListType : ListTypeBase
    {   
        #region Constructors (1) 

        internal ListType(TypeManager typeManager, string name)
            : base(typeManager, name)
        {
            
        }

        #endregion Constructors 

        #region Properties (4) 

        /// <summary>
        /// Retrieves value of the enumerated constant <see cref="TypeKind.List" />.
        /// </summary>
        /// <value>
        /// The type kind.
        /// </value>
        public override TypeKind Kind
        {
            get { return TypeKind.List; }
        }

        /// <summary>
        /// Retreives the name of the type, <c>&quot;List&lt;T&gt;&quot;</c>, where <c>T</c>
        /// is the type of the elements of the list.
        /// </summary>
        /// <value>
        /// The name of the type.
        /// </value>
        public override string Name
        {
            get { return $"List<{ElementType.Name}>"; }
        }

        /// <summary>
        /// Retreives the name of the type, <c>&quot;List&lt;T.FullName&gt;&quot;</c>, where
        /// <c>T</c> is the type of the elements of the list.
        /// </summary>
        /// <value>
        /// The full name of the type.
        /// </value>
        public override string FullName
        {
            get { return FormatFullName(ElementType); }
        }

        /// <summary>
        /// Retrieves the display name of the type, built from the name of <c>T</c>,
        /// where <c>T</c> is the type of the elements of the list.
        /// </summary>
        /// <value>
        /// The display name of the type.
        /// </value>
        public override string DisplayName
        {
            // This is currently the same text as Name. Both use the element's Name, not its
            // FullName.
            get { return $"List<{ElementType.Name}>"; }
        }

        #endregion Properties 

        #region Methods (2)

        /// <summary>
        /// Создает список.
        /// </summary>
        public DtsList CreateInstance()
        {
            return CreateInstance(null);
        }

        /// <summary>
        /// Создает список, заполняя элементами с помощью <paramref name="items"/>.
        /// </summary>
        /// <param name="items">Элементы списка.</param>
        public DtsList CreateInstance(IEnumerable<DtsValueBase> items)
        {
            // The list is tied to this type before any items are added, so every item goes into a
            // list that already knows its list type.
            var result = new DtsList(this);
            // A null items argument is allowed and gives an empty list, which is what the
            // parameterless overload relies on.
            if (items != null)
            {
                foreach (var i in items)
                {
                    // Items are added one at a time in the order the sequence yields them, and
                    // duplicates are not filtered here.
                    result.AddItem(i);
                }
            }

            return result;
        }

        #endregion Methods 

        /// <summary>
        /// Shared as a static helper so the same full-name format can be built from just an element
        /// type, without a ListType instance. For an element type whose FullName is "Number", this
        /// yields "&lt;&gt;List&lt;Number&gt;". The "&lt;&gt;" prefix sets it apart from Name and
        /// DisplayName, which have no prefix.
        /// </summary>
        internal static string FormatFullName(TypeBase elementType)
        {
            return $"<>List<{elementType.FullName}>";
        }
    }
}
