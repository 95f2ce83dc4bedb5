namespace EvdaFen.Services.Iap
{
    /// <summary>
    /// A product as the store lists it: its id (the SKU) and its price in the player's currency.
    /// </summary>
    public class IapProductInfo
    {
        public string ProductId { get; set; }
        public string Price { get; set; }
    }
}
