/*
 * Keeps a record whose type isn't recognised, storing the type, the declared size and the raw
 * bytes exactly as passed. ToString marks it with a leading "!".
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class UnknownRecord : Record
    {
        private Enums.EmfRecordType _type;
        /// <summary>
        /// Size comes from the caller and is never checked against Content's length.
        /// </summary>
        private uint _size;

        public UnknownRecord(Enums.EmfRecordType type, uint size, byte[] content)
        {
            _type = type;
            _size = size;
            // Only the array reference is stored, so later writes to the caller's array show
            // through Content.
            Content = content;
        }

        public override Enums.EmfRecordType Type
        {
            get { return _type; }
        }

        public override uint Size
        {
            get { return _size; }
        }

        public byte[] Content { get; private set; }

        public override string ToString()
        {
            return string.Format("!UNKNOWN RECORD with type = '{0}'", _type);
        }
    }
}
