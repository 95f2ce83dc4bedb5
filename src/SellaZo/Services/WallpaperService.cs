// The wallpapers of the boutiques (GameController.WallpaperService). A boutique's walls are its
// UserBoutique.WallpaperIdGrid: one wallpaper id per wall piece, comma separated; the pieces the
// grid leaves out (all of them for an empty grid) show the boutique's default wallpaper, as many
// as the boutique's level has walls. A tile applier papers them. Quests and contests count the pieces.
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Data;
using EvdaFen.Simulation;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class WallpaperService
    {
        private readonly UserDataService _userDataService;
        private readonly Dictionary<int, OmgWallpaper> _wallpaperDict = new Dictionary<int, OmgWallpaper>();
        private int _boutiqueId;

        /// <summary>The part of the loaded shop that holds the walls.</summary>
        public BoutiqueIndexer BoutiqueIndexer { get; private set; }

        public WallpaperService(UserDataService userDataService)
        {
            _userDataService = userDataService;
        }

        /// <summary>Loads the wallpapers the boutique offers, with the player's stock of each.</summary>
        public void Init(int boutiqueId)
        {
            _boutiqueId = boutiqueId;
            _wallpaperDict.Clear();
            foreach (Wallpaper wallpaper in _userDataService.GetWallpaperTableByBoutiqueId(boutiqueId))
            {
                _wallpaperDict[wallpaper.WallpaperId] = new OmgWallpaper(wallpaper, _userDataService.GetUserWallpaperInventory(wallpaper.WallpaperId));
            }
        }

        public void SetBoutiqueIndexer(BoutiqueIndexer boutiqueIndexer)
        {
            BoutiqueIndexer = boutiqueIndexer;
        }

        /// <summary>The wallpaper as a decoration element; null for an unknown id.</summary>
        public OmgWallpaper GetOmgWallpaper(int wallpaperId)
        {
            OmgWallpaper omgWallpaper;
            if (!_wallpaperDict.TryGetValue(wallpaperId, out omgWallpaper))
            {
                Wallpaper wallpaper = _userDataService.GetWallpaper(wallpaperId);
                if (wallpaper == null)
                {
                    return null;
                }
                omgWallpaper = new OmgWallpaper(wallpaper, _userDataService.GetUserWallpaperInventory(wallpaperId));
                _wallpaperDict[wallpaperId] = omgWallpaper;
            }
            return omgWallpaper;
        }

        /// <summary>The ids of a grid, one per piece; an empty grid is the default id once.</summary>
        public static List<int> ParseIdGrid(string grid, int defaultId)
        {
            if (string.IsNullOrEmpty(grid))
            {
                return defaultId > 0 ? new List<int> { defaultId } : new List<int>();
            }
            return grid.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.Parse(x)).Where(x => x > 0).ToList();
        }

        /// <summary>
        /// The pieces of a grid at the boutique's level: the grid's ids, then the default id on
        /// each piece the level has beyond them (count: the level's walls or floor tiles).
        /// </summary>
        public static List<int> GetPieces(string grid, int defaultId, int count)
        {
            List<int> pieces = ParseIdGrid(grid, defaultId);
            while (pieces.Count < count && defaultId > 0)
            {
                pieces.Add(defaultId);
            }
            return pieces;
        }

        /// <summary>The wallpaper on each wall piece of the boutique at its level.</summary>
        private List<int> GetWalls(UserBoutique userBoutique)
        {
            Boutique boutique = _userDataService.GetBoutique(userBoutique.BoutiqueId);
            ExpandBoutique level = _userDataService.GetExpandBoutique(userBoutique.BoutiqueId, userBoutique.BoutiqueLevel);
            return GetPieces(userBoutique.WallpaperIdGrid, boutique != null ? boutique.DefaultWallpaperId : 0, level != null ? level.WallsAtThisLevel : 0);
        }

        /// <summary>The wallpaper ids on the walls of a boutique, or of every owned boutique for 0.</summary>
        private List<int> GetWallpaperIds(int boutiqueId)
        {
            var ids = new List<int>();
            foreach (UserBoutique userBoutique in _userDataService.UserBoutiqueList.Where(x => boutiqueId == 0 || x.BoutiqueId == boutiqueId))
            {
                ids.AddRange(GetWalls(userBoutique));
            }
            return ids;
        }

        /// <summary>
        /// The tile applier of a wallpaper on the loaded boutique's walls: paying for each piece
        /// it covers, the walls and the stock are saved, quests and contests told; close closes it.
        /// </summary>
        public TileApplierViewModel CreateTileApplier(OmgWallpaper wallpaper, Action close)
        {
            UserBoutique userBoutique = _userDataService.GetUserBoutiqueByBoutiqueId(_boutiqueId);
            return CreateTileApplier(wallpaper, GetWalls(userBoutique), (walls, covered) =>
            {
                userBoutique.WallpaperIdGrid = string.Join(",", walls);
                userBoutique.Save();
                UserWallpaperInventory inventory = wallpaper.UserWallpaperInventory ?? new UserWallpaperInventory { WallpaperId = wallpaper.Id };
                inventory.Quantity += covered;
                if (wallpaper.UserWallpaperInventory == null)
                {
                    inventory.Create();
                    wallpaper.UserWallpaperInventory = inventory;
                }
                else
                {
                    inventory.Save();
                }
                if (!_userDataService.HasUserUnlockItem(wallpaper))
                {
                    _userDataService.AddUserUnlockItem(wallpaper);
                }
                GameController.Instance.QuestService.UpdatePlaceWallpaper();
                GameController.Instance.ContestRequirementService.OnWallChanged();
            }, Cancel, close);
        }

        /// <summary>
        /// A tile applier of a wallpaper or floor tile over a boutique's pieces: Apply covers the
        /// first piece not showing it, Expand all every such piece. Each pays the tile's price per
        /// piece covered, then save gets the pieces and how many it covered, and the applier
        /// closes; with nothing to cover it only closes. Cancel runs cancel and closes.
        /// </summary>
        public static TileApplierViewModel CreateTileApplier(IDecorationElement tile, List<int> pieces, Action<List<int>, int> save, Action cancel, Action close)
        {
            Action<bool> apply = all =>
            {
                var covered = Enumerable.Range(0, pieces.Count).Where(i => pieces[i] != tile.UnlockId).Take(all ? pieces.Count : 1).ToList();
                if (covered.Count == 0)
                {
                    close();
                    return;
                }
                CurrencyType currency = tile.IsGemItem ? CurrencyType.CURRENCY_GEM : CurrencyType.CURRENCY_COIN;
                GameController.Instance.SpendCurrency(currency, tile.DisplayCost * covered.Count, success =>
                {
                    if (!success)
                    {
                        return;
                    }
                    foreach (int i in covered)
                    {
                        pieces[i] = tile.UnlockId;
                    }
                    save(pieces, covered.Count);
                    close();
                }, TransactionPlace.DESIGN);
            };
            return new TileApplierViewModel(tile, () => apply(false), () => { cancel(); close(); }, null, () => apply(true))
            {
                TileName = tile.Name,
                IsBuy = tile.DisplayCost > 0,
                TotalCost = tile.DisplayCost,
            };
        }

        /// <summary>Wall pieces of the loaded boutique that show the wallpaper (any wallpaper for 0).</summary>
        public int GetWallPaperCount(int wallpaperId)
        {
            return GetWallPaperCount(_boutiqueId, wallpaperId, 0);
        }

        /// <summary>Wall pieces showing the wallpaper (any for 0); distinct &gt; 0 counts each wallpaper once.</summary>
        public int GetWallPaperCount(int boutiqueId, int wallpaperId, int distinct)
        {
            var ids = GetWallpaperIds(boutiqueId).Where(x => wallpaperId == 0 || x == wallpaperId);
            return distinct > 0 ? ids.Distinct().Count() : ids.Count();
        }

        /// <summary>Wall pieces whose wallpaper carries the quest tags and the brand (any for 0).</summary>
        public int GetWallPaperCountByTagAndBrand(int boutiqueId, string tag, int brandId, int distinct)
        {
            var ids = GetWallpaperIds(boutiqueId).Where(x =>
            {
                Wallpaper wallpaper = _userDataService.GetWallpaper(x);
                return wallpaper != null && (brandId == 0 || wallpaper.BrandId == brandId) && FurnitureService.HasTags(wallpaper, tag);
            });
            return distinct > 0 ? ids.Distinct().Count() : ids.Count();
        }

        /// <summary>The wallpapers on the loaded boutique's walls, each with its number of pieces.</summary>
        public Dictionary<IAssetTag, int> GetWallpaperDict()
        {
            var dict = new Dictionary<IAssetTag, int>();
            foreach (var group in GetWallpaperIds(_boutiqueId).GroupBy(x => x))
            {
                Wallpaper wallpaper = _userDataService.GetWallpaper(group.Key);
                if (wallpaper != null)
                {
                    dict[wallpaper] = group.Count();
                }
            }
            return dict;
        }

        /// <summary>
        /// For saves made before a boutique's walls changed with its levels: puts the boutique's
        /// default wallpaper grid back, so every wall piece of the new layout has a wallpaper.
        /// </summary>
        public void RemapWallpaper(int boutiqueId, int oldLevel)
        {
            UserBoutique userBoutique = _userDataService.GetUserBoutiqueByBoutiqueId(boutiqueId);
            Boutique boutique = _userDataService.GetBoutique(boutiqueId);
            if (userBoutique == null || boutique == null)
            {
                return;
            }
            userBoutique.WallpaperIdGrid = boutique.DefaultWallpaperIdGrid;
            userBoutique.Save();
        }

        /// <summary>
        /// Leaves wallpaper painting without keeping what was tried: the loaded boutique's
        /// wallpapers are read again from the save.
        /// </summary>
        public void Cancel()
        {
            if (_boutiqueId > 0)
            {
                Init(_boutiqueId);
            }
        }

        /// <summary>
        /// After an app update: saves made before 2.32 kept owned wallpapers without an unlock
        /// record; every wallpaper in stock or on a wall is unlocked once (user config
        /// unlock_owned_wallpaper_2_32).
        /// </summary>
        public void OnUpgrade()
        {
            if (UserConfigService.Instance.GetInt(UserConfigKey.unlock_owned_wallpaper_2_32) == 1)
            {
                return;
            }
            var ids = _userDataService.GetUserWallpaperInventoryTable().ToList().Where(x => x.Quantity > 0).Select(x => x.WallpaperId)
                .Concat(GetWallpaperIds(0)).Distinct().ToList();
            foreach (int wallpaperId in ids)
            {
                OmgWallpaper wallpaper = GetOmgWallpaper(wallpaperId);
                if (wallpaper != null && !_userDataService.HasUserUnlockItem(wallpaper))
                {
                    _userDataService.AddUserUnlockItem(wallpaper);
                }
            }
            UserConfigService.Instance.SetInt(UserConfigKey.unlock_owned_wallpaper_2_32, 1);
        }

        /// <summary>Forgets the loaded wallpapers and the shop's walls.</summary>
        public void UnloadAllWallpapers()
        {
            _wallpaperDict.Clear();
            BoutiqueIndexer = null;
        }
    }
}
