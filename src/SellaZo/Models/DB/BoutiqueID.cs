/*
 * The ids of the six boutiques (Boutique.BoutiqueId): GameController compares
 * CurrentBoutiqueId with them, cast to int, to pick each store's camera limits.
 */
namespace SellaZo.Models.DB
{
    public enum BoutiqueID
    {
        Store1 = 1,
        Store2 = 2,
        Store3 = 3,
        Store4 = 4,
        Store5 = 5,
        Store6 = 6,
    }
}
