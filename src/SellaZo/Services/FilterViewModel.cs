/*
 * The filter panel opened from the dress-up, order and decorate screens. ShowViewModel hands it
 * the Parameters: the screen it filters for and which list it filters.
 */
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class FilterViewModel : BaseViewModel
    {
        public class Parameters
        {
            public FilterPosition PositionType { get; set; }
            public FilterListType ListType { get; set; }
        }

        public FilterPosition PositionType { get; private set; }
        public FilterListType ListType { get; private set; }

        public void Init(Parameters param)
        {
            PositionType = param.PositionType;
            ListType = param.ListType;
        }
    }
}
