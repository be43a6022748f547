/*
 * Document node holding a list of three-uint index entries, with metadata supplied by its nested
 * ModelMeta.
 */
using System.Collections.Generic;

internal sealed class PivotTableCacheField : DocumentNodeBase
{
    /// <summary>
    /// The field is readonly but the list is mutable, so entries are added in place.
    /// </summary>
    public readonly List<IndexTriplet> Entries = new List<IndexTriplet>();

    public PivotTableCacheField(ColorProfileHolder colorProfileHolder)
        : base(colorProfileHolder)
    { }

    internal override MetaInfo Meta
    {
        get { return ModelMeta.GetMeta(); }
    }

    public struct IndexTriplet
    {
        public uint First;
        public uint Second;
        public uint Third;
    }

    /// <summary>   
    /// Represents the set of metadata keys of the <see cref="PivotTableCacheField"/> class.
    /// </summary>
    public sealed class ModelMeta : DocumentNodeBase.Keys
    {
        private static MetaInfo meta;

        /// <summary>
        /// Creates the metadata from the ModelMeta type on the first call and returns the cached
        /// instance afterwards.
        /// </summary>
        public static MetaInfo GetMeta()
        {
            return meta ?? (meta = MetaFactory.CreateMeta(typeof(ModelMeta)));
        }
    }
}
