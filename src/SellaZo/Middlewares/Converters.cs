using Cirrious.CrossCore.Converters;

namespace SellaZo.Middlewares
{
    /// <summary>
    /// The converters DecorateElementView names here: the same as the global ones
    /// (QtyTextConverter formats with its parameter, "Qty x{0}").
    /// </summary>
    public static class Converters
    {
        public static readonly IMvxValueConverter Not = global::Converters.Not;
        public static readonly IMvxValueConverter QtyTextConverter = global::Converters.StringFormat;
    }
}
