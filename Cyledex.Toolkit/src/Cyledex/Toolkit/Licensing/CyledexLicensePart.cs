namespace Cyledex.Toolkit.Licensing
{
    /// <summary>
    /// One licensed part or feature, with its quantity.
    /// </summary>
    internal class CyledexLicensePart
    {
        internal CyledexLicensePart()
        {
            this.IsFeature = false;
        }

        internal CyledexLicensePart(string id, string name, int quantity, bool isFeature = false)
        {
            this.Id = id;
            this.Name = name;
            this.Quantity = quantity;
            this.IsFeature = isFeature;
        }

        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public bool IsFeature { get; internal set; }
        public int Quantity { get; internal set; }
    }
}
