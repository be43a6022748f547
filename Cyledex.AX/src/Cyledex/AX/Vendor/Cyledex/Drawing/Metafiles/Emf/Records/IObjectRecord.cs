namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    /// <summary>
    /// A record that creates or selects an entry of the metafile's object table.
    /// </summary>
    internal interface IObjectRecord
    {
        uint ObjectIndex { get; }
    }
}
