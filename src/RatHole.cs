/// <summary>
/// Modes of the decorate panel's furniture-type list (DecorateViewModel.InitFurnitureType): the
/// furniture tab, the wall-and-floor tab and the displays tab (furniture type tab groups 1, 2, 3).
/// </summary>
public static class RatHole
{
    public static class FurnitType
    {
        public const int FURNIT_TYPE_FURNIT = 0;
        public const int FURNIT_TYPE_FLOOR = 1;
        public const int FURNIT_TYPE_COLLECT = 2;
    }
}
