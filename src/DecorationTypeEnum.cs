/*
 * Kind of an IDecorationElement.
 */
public enum DecorationTypeEnum
{
    Furniture,
    Wallpaper,
    FloorTile
}
