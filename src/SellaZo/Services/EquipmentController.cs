// The items a character wears. Equipping and unequipping change the list; the list is what
// the save (UserDataService.SaveUserCharacterWornItems) and the quests' dress-up checks read.
// Two items clash when they take the same model layer (Item.GetConflictLayerIds) or layers the
// AppLibrary3DLayerConflict sheet pairs; items without layers clash within their category.
// Drawing (json reloads, materials, item animations) has nothing to do without a renderer.
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Efa;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class EquipmentController
    {
        private readonly List<Item> _equippedItems = new List<Item>();

        /// <summary>How far the worn shoes lift the character (AdjustHeelHeight).</summary>
        public float HeelHeight { get; private set; }

        /// <summary>Puts on each item not already worn, in the given order.</summary>
        public void EquipAllItems(IEnumerable<Item> items, bool reload)
        {
            foreach (var item in items)
                if (item != null && !_equippedItems.Contains(item))
                    _equippedItems.Add(item);
        }

        public void UnequipAllItems(bool reload)
        {
            _equippedItems.Clear();
        }

        /// <summary>A copy, in the order the items were put on.</summary>
        public Item[] GetEquippedItems()
        {
            return _equippedItems.ToArray();
        }

        /// <summary>The part of the model an item dresses; the model is reloaded as a whole.</summary>
        public CosmeticPart GetCosmeticPart(Item item)
        {
            return item != null ? CosmeticPart.All : CosmeticPart.None;
        }

        /// <summary>
        /// Puts the item on in place of the worn items it clashes with. Returns the part to reload,
        /// None when the item was already worn.
        /// </summary>
        public CosmeticPart EquipItemChecked(Item item, IEnumerable<Item> defaultItems)
        {
            if (item == null || _equippedItems.Contains(item))
                return CosmeticPart.None;
            _equippedItems.RemoveAll(x => Clash(x, item));
            _equippedItems.Add(item);
            return GetCosmeticPart(item);
        }

        /// <summary>
        /// Takes the item off and puts back the default items that no longer clash with what is
        /// worn. Returns the part to reload, None when the item was not worn.
        /// </summary>
        public CosmeticPart UnequipItemChecked(Item item, IEnumerable<Item> defaultItems)
        {
            if (item == null || !_equippedItems.Remove(item))
                return CosmeticPart.None;
            if (defaultItems != null)
            {
                foreach (var defaultItem in defaultItems)
                {
                    if (defaultItem != null && defaultItem != item && !_equippedItems.Contains(defaultItem) && !_equippedItems.Any(x => Clash(x, defaultItem)))
                        _equippedItems.Add(defaultItem);
                }
            }
            return GetCosmeticPart(item);
        }

        /// <summary>The character stands on its highest worn shoes.</summary>
        public void AdjustHeelHeight()
        {
            HeelHeight = _equippedItems.Count > 0 ? _equippedItems.Max(x => x.ShoeHeight) : 0f;
        }

        /// <summary>Rebuilds the json-made items of the part; no model is drawn.</summary>
        public void ReloadJsonItems(CosmeticPart part, bool refreshMaterials)
        {
        }

        /// <summary>Reapplies the materials of the part; no model is drawn.</summary>
        public void RefreshMaterials(CosmeticPart part)
        {
        }

        /// <summary>Starts the items' own animations (wings ...); no model is drawn.</summary>
        public void PlayAssetAnimations(IEnumerable<Item> items)
        {
        }

        private static bool Clash(Item a, Item b)
        {
            var layersA = a.GetConflictLayerIds().ToList();
            var layersB = b.GetConflictLayerIds().ToList();
            if (layersA.Count == 0 || layersB.Count == 0)
                return a.CategoryId == b.CategoryId;
            if (layersA.Intersect(layersB).Any())
                return true;
            var gameController = GameController.Instance;
            if (gameController == null || gameController.UserDataService == null)
                return false;
            return gameController.UserDataService.AppLibrary3DLayerConflictList.Any(x =>
                (layersA.Contains(x.AppLibrary3DLayer1Id) && layersB.Contains(x.AppLibrary3DLayer2Id)) ||
                (layersA.Contains(x.AppLibrary3DLayer2Id) && layersB.Contains(x.AppLibrary3DLayer1Id)));
        }
    }
}
