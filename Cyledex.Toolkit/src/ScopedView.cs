using Cyledex.Toolkit.Reporting.IO;

internal sealed class ScopedView : BinaryRecord2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ScopedView"/> class.
    /// </summary>
    /// <param name="rs">The record source.</param>
    /// <param name="reader">The reader of the options.</param>
    public ScopedView(RecordSource rs, BinaryDataReader reader) : base(rs, SchemaProviderFactory.AssemblyProviderName)
    {
        // The name is set on the base factory before it is replaced from the record source's
        // provider map.
        Factory.Name = SchemaProviderFactory.AssemblyProviderName;
        Factory = rs.InfoToProvider[SchemaProviderFactory.AssemblyProviderName];
        ApplyOptions(reader);
    }

    public void ApplyOptions(BinaryDataReader reader)
    {
    }
}
