/*
 * A decoration the decorate panel lists (furniture, wallpaper, floor tile): its kind, name,
 * thumbnail, costs, unlock requirements, stock and shop placement.
 */
public interface IDecorationElement : SellaZo.Models.DB.IUnlockableElement
{
    DecorationTypeEnum DecorationType { get; }
    string Name { get; }
    string Thumbnail { get; }
    int CoinCost { get; }
    int GemCost { get; }
    int DisplayCost { get; }
    bool IsGemItem { get; }
    int UnlockLevel { get; }
    int UnlockQuestId { get; }
    int StockAvailable { get; }
    bool IsMaxStock { get; }
    int ManufacturerId { get; }
    int BoutiqueId { get; }
    int DisplayTagId { get; }
    bool NeedDesign { get; }
    bool IsObjectDownloaded { get; }
}
