/*
 * A dialog character drawn by the orthographic camera (dress-up and shared-outfit previews).
 */
using System.Collections.Generic;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OrthographicCharacter : DialogCharacter
    {
        /// <summary>The catalogue items of a shared outfit, given as item ids; unknown ids are skipped.</summary>
        public List<Item> GetWearCloth(List<string> itemIds)
        {
            var items = new List<Item>();
            foreach (var id in itemIds)
            {
                int itemId;
                if (!int.TryParse(id, out itemId))
                    continue;
                var item = GameController.Instance.UserDataService.GetItem(itemId);
                if (item != null)
                    items.Add(item);
            }
            return items;
        }
    }
}
