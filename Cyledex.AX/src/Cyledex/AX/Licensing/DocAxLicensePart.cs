/*
 * Plain holder for one license item: id, name, quantity and whether it is a feature; only this
 * assembly can construct it or change its values.
 */
namespace Cyledex.AX.Licensing
{
    public class DocAxLicensePart
    {
        internal DocAxLicensePart(string id, string name, int quantity, bool isFeature = false)
        {
            Id = id;
            Name = name;
            Quantity = quantity;
            IsFeature = isFeature;
        }

        public string Id { get; internal set; }

        public string Name { get; internal set; }

        public bool IsFeature { get; internal set; }

        public int Quantity { get; internal set; }
    }
}
