namespace SellaZo.Models.DB
{
    /// <summary>
    /// How a decorate element shows: hidden or locked until reached, then not designed or designed
    /// for design items, else buyable, in stock or at its maximum quantity.
    /// </summary>
    public enum DecorateElementState
    {
        Locked,
        Hidden,
        NotDesigned,
        Designed,
        CanBuy,
        HaveStock,
        MaxQuantity
    }
}
