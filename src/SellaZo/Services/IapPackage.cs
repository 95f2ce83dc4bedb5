namespace SellaZo.Services
{
    /// <summary>
    /// A package sold in the shop: its type (1 coins, 2 gems, 3 keys, 4 tickets), the amount it
    /// gives, its price text, description, VIP points and store SKU.
    /// </summary>
    public class IapPackage
    {
        public int IapPackageId { get; set; }
        public int Type { get; set; }
        public int Gain { get; set; }
        public string Cost { get; set; }
        public string Description { get; set; }
        public string Sku { get; set; }
        public int VipPoint { get; set; }
    }
}
