/*
 * What a dress-up list's element asks of the screen that owns it (DressupViewModel): whether an
 * object is worn or previewed, selecting it, and designing or unlocking/buying it.
 */
using System;
using SellaZo.Models.DB;

public interface IDressupViewModel
{
    bool IsWearing(IDressupObject dressupObject);
    bool IsWearing(Item item, UnlockTypeEnum unlockType, int unlockId);
    bool IsPreviewing(IDressupObject dressupObject);
    void OnSelected(IDressupObject dressupObject);
    void Design(Product product, Action<bool> callBack = null, TransactionPlace tp = TransactionPlace.DRESSUP, int designWithFixedGem = 0);
    void UnlockOrBuy(IDressupObject dressupObject, Action<bool> callback = null, TransactionPlace tp = TransactionPlace.DRESSUP, int fixedGem = 0);
}
