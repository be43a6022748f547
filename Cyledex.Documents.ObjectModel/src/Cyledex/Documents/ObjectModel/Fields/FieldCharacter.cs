/*
 * Defines the markers that bound a field in the document's element tree: an abstract base, three
 * concrete markers for the start, separator and end, and a text element that holds the field's
 * instruction. FieldStart creates its Field object the first time it is asked for one and keeps
 * it. The separator and end only keep a back-reference to their Field, which is set and read
 * through internal methods. Code outside the assembly cannot reach a Field from the separator or
 * end.
 */
namespace Cyledex.Documents.ObjectModel.Fields
{
    using System;
    using System.Linq;

    /// <summary>
    /// Represents field character element in a document. Field character is used to delimit a field in a document.
    /// </summary>
    public abstract class FieldCharacter : Element
    {  
        #region  C-tor

        /// <summary>
        /// Initializes a new instance of a constructor element with given values.
        /// </summary>
        protected FieldCharacter()
        {}

        #endregion
    }

    /// <summary>
    /// Represents end of a field in a document.
    /// </summary>
    public class FieldEnd : FieldCharacter
    {
        #region DATA
        /// <summary>
        /// Back-reference to the owning field, null until SetField assigns it, so GetField returns
        /// null before that.
        /// </summary>
        internal Field owner;
        #endregion

        #region CTOR
        #endregion

        #region METHODS
        internal Field GetField ()
        {
            return owner;
        }

        /// <summary>
        /// Replaces any earlier owner without a check; passing null detaches the marker from its
        /// field.
        /// </summary>
        internal void SetField(Field field)
        {
            this.owner = field;
        }
        #endregion
    }
    /// <summary>
    /// Represents a Word field instuction text.
    /// </summary>
    public class FieldInstructionText : TextBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldInstructionText"/> class.
        /// </summary>
        public FieldInstructionText() : base(string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldInstructionText"/> class.
        /// </summary>
        /// <param name="value">Text string value.</param>
        public FieldInstructionText(string value) : base(value)
        { }
    }

    /// <summary>
    /// Represents field separator which divides a field in document into two parts: field
    /// codes and the result text.
    /// </summary>
    public class FieldSeparator : FieldCharacter
    {
        #region DATA
        /// <summary>
        /// Works like FieldEnd.owner: it stays null until SetField is called.
        /// </summary>
        internal Field owner;
        #endregion

        #region CTOR
        #endregion

        #region METHODS
        internal Field GetField ()
        {
            return owner;
        }

        internal void SetField(Field field)
        {
            this.owner = field;
        }
        #endregion
    }

    /// <summary>
    /// Represents a beginning of a field in a document. Field can span multiple
    /// paragraphs, however field separator and field end are required be in the
    /// same paragraph as the <see cref="FieldStart"/> element.
    /// </summary>
    public class FieldStart : FieldCharacter
    {
        #region DATA

        /// <summary>
        /// Defaults to false, so a newly created start is unlocked.
        /// </summary>
        private bool isLocked;
        private Field field;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of <see cref="FieldStart"/> class.
        /// </summary>
        public FieldStart()
        {
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Specifies a value which indicates whether field is locked from update, 
        /// and the field update command has no effect on the field. Field locks are supported for fields in the DOCX document format only.
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                // Skips the assignment when the value is unchanged; the stored state ends up the
                // same either way.
                if (isLocked.Equals(value))
                    return;

                isLocked = value;
            }
        }

        /// <summary>
        /// Gets a <see cref="Field"/> object associated with the this element.
        /// </summary>
        public Field Field
        {
            get
            {
                // The field is built around this start on the first read and then cached, so later
                // reads return the same instance and the getter never returns null.
                if (field == null)
                {
                    field = new Field(this);
                }

                return field;
            }
        }

        #endregion
    }
}
