/*
 * What the dress-up screens read from a wearable (product, look customization, pose, expression,
 * contest reward item): its ids, name, thumbnail, unlock and VIP requirements, flags and tags.
 */
using System;
using SellaZo.Models.DB;

public interface IDressupObject : IUnlockableElement
{
    int GetItemId();
    int GetProductId();
    bool IsProduct();
    string GetName();
    string GetThumbnail();
    int GetUnlockLevel();
    int GetUnlockQuestId();
    int GetMinVipLevel();
    int GetQuestEventId();
    DateTime GetDailyLimitedDate();
    bool IsHidden { get; }
    bool IsObjectDownloaded { get; }
    bool RequiresPurchaseInDressup { get; }
    int SortId { get; }
    bool IsShowingInfo { get; set; }
    int ColorTagId1 { get; }
    int ColorTagId2 { get; }
    int ColorTagId3 { get; }
    int FeatureTagId1 { get; }
    int FeatureTagId2 { get; }
    int FeatureTagId3 { get; }
    int FeatureTagId4 { get; }
    int FeatureTagId5 { get; }
    int FeatureTagId6 { get; }
}
