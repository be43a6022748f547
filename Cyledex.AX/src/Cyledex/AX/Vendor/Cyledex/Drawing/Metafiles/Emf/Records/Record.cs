/*
 * Abstract base for every record class here, each of which supplies its record Type and its size
 * in bytes.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal abstract class Record
    {
        /// <summary>
        /// Eight bytes, exactly the Size that SaveDcRecord reports for a record with no data.
        /// </summary>
        internal const int HEADER_SIZE = 8;

        public abstract Enums.EmfRecordType Type { get; }

        public abstract uint Size { get; }

        public override string ToString()
        {
            return string.Format("EMF Record '{0}'", Type);
        }
    }
}
