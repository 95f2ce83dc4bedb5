// A staff member in the shop: an OmgCharacter with the save's row for the character, which
// its worn items are saved to, and the items it wears by default.
using System.Collections.Generic;
using EvdaFen.Efa;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class StaffCharacter : OmgCharacter
    {
        public UserCharacter UserCharacter;

        /// <summary>The catalogue's default items of the character (UserDataService.GetItemListForCharacter).</summary>
        public IList<Item> DefaultItems = new List<Item>();

        /// <summary>Makes the staff member wear exactly the given items; every part needs a reload.</summary>
        public CosmeticPart SyncItems(IEnumerable<Item> items)
        {
            EquipmentController.UnequipAllItems(false);
            EquipmentController.EquipAllItems(items, false);
            return CosmeticPart.All;
        }
    }
}
