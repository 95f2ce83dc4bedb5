/*
 * Screen a filter panel opens from.
 */
namespace SellaZo.Models.DB
{
    public enum FilterPosition
    {
        Dressup,
        DressupView,
        OrderView,
        DecorateView
    }
}
