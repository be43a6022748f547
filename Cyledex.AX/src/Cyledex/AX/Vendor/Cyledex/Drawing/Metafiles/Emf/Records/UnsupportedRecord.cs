/*
 * Keeps a record of a known but unsupported type, storing the type, declared size and raw bytes as
 * passed. Only the "#UNSUPPORTED" text of ToString sets it apart from UnknownRecord.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class UnsupportedRecord : Record
    {
        private Enums.EmfRecordType _type;
        /// <summary>
        /// Size comes from the caller and is never checked against Content's length.
        /// </summary>
        private uint _size;

        public UnsupportedRecord(Enums.EmfRecordType type, uint size, byte[] content)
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
            return string.Format("#UNSUPPORTED RECORD '{0}'", _type);
        }
    }
}
