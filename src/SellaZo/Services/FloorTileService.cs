// The floor tiles of the boutiques (GameController.FloorTileService). A boutique's floor is its
// UserBoutique.FloorTileIdGrid: one floor tile id per floor cell, comma separated; the cells the
// grid leaves out show the boutique's default tile, as many as the boutique's level has tiles.
// The TileController lays them on the shop's floor grid; a tile applier covers them. Quests and
// contests count the cells.
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Data;
using Rotorz.Tile;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class FloorTileService
    {
        private readonly UserDataService _userDataService;
        private readonly TileController _tileController;
        private readonly Dictionary<int, OmgFloorTile> _floorTileDict = new Dictionary<int, OmgFloorTile>();
        private int _boutiqueId;

        /// <summary>The loaded shop's floor grid.</summary>
        public TileSystem TileSystem { get; private set; }

        /// <summary>The loaded boutique's floor tile prefab; null until PreloadTiles found it.</summary>
        public GameObject TilePrefab { get; private set; }

        public FloorTileService(UserDataService userDataService, TileController tileController)
        {
            _userDataService = userDataService;
            _tileController = tileController;
        }

        /// <summary>Loads the floor tiles the boutique offers, with the player's stock of each.</summary>
        public void Init(int boutiqueId)
        {
            _boutiqueId = boutiqueId;
            _floorTileDict.Clear();
            foreach (FloorTile floorTile in _userDataService.GetFloorTileListByBoutiqueId(boutiqueId))
            {
                _floorTileDict[floorTile.FloorTileId] = new OmgFloorTile(floorTile, _userDataService.GetUserFloorTileInventory(floorTile.FloorTileId));
            }
            LayFloor();
        }

        /// <summary>Loads the boutique's floor tile prefab, then calls back with whether it was found.</summary>
        public void PreloadTiles(Action<bool> callback)
        {
            Boutique boutique = _userDataService.GetBoutique(_boutiqueId);
            if (boutique != null && !string.IsNullOrEmpty(boutique.FloorTilePrefab))
            {
                TilePrefab = Resources.Load(boutique.FloorTilePrefab) as GameObject;
            }
            if (callback != null)
            {
                callback(TilePrefab != null);
            }
        }

        public void SetFloor(TileSystem tileSystem)
        {
            TileSystem = tileSystem;
        }

        /// <summary>The floor tile as a decoration element; null for an unknown id.</summary>
        public OmgFloorTile GetOmgFloorTile(int floorTileId)
        {
            OmgFloorTile omgFloorTile;
            if (!_floorTileDict.TryGetValue(floorTileId, out omgFloorTile))
            {
                FloorTile floorTile = _userDataService.GetFloorTile(floorTileId);
                if (floorTile == null)
                {
                    return null;
                }
                omgFloorTile = new OmgFloorTile(floorTile, _userDataService.GetUserFloorTileInventory(floorTileId));
                _floorTileDict[floorTileId] = omgFloorTile;
            }
            return omgFloorTile;
        }

        /// <summary>The floor tile on each floor cell of the boutique at its level.</summary>
        private List<int> GetCells(UserBoutique userBoutique)
        {
            Boutique boutique = _userDataService.GetBoutique(userBoutique.BoutiqueId);
            ExpandBoutique level = _userDataService.GetExpandBoutique(userBoutique.BoutiqueId, userBoutique.BoutiqueLevel);
            return WallpaperService.GetPieces(userBoutique.FloorTileIdGrid, boutique != null ? boutique.DefaultTileId : 0, level != null ? level.TilesAtThisLevel : 0);
        }

        /// <summary>The floor tile ids of a boutique's floor, or of every owned boutique for 0.</summary>
        private List<int> GetFloorTileIds(int boutiqueId)
        {
            var ids = new List<int>();
            foreach (UserBoutique userBoutique in _userDataService.UserBoutiqueList.Where(x => boutiqueId == 0 || x.BoutiqueId == boutiqueId))
            {
                ids.AddRange(GetCells(userBoutique));
            }
            return ids;
        }

        /// <summary>Lays the loaded boutique's saved floor on the shop's floor grid.</summary>
        private void LayFloor()
        {
            UserBoutique userBoutique = _userDataService.GetUserBoutiqueByBoutiqueId(_boutiqueId);
            if (TileSystem != null && userBoutique != null)
            {
                _tileController.LayFloor(TileSystem, GetCells(userBoutique));
            }
        }

        /// <summary>
        /// The tile applier of a floor tile on the loaded boutique's floor: paying for each cell it
        /// covers, the floor and the stock are saved and laid, quests and contests told; close
        /// closes it.
        /// </summary>
        public TileApplierViewModel CreateTileApplier(OmgFloorTile floorTile, Action close)
        {
            UserBoutique userBoutique = _userDataService.GetUserBoutiqueByBoutiqueId(_boutiqueId);
            return WallpaperService.CreateTileApplier(floorTile, GetCells(userBoutique), (cells, covered) =>
            {
                userBoutique.FloorTileIdGrid = string.Join(",", cells);
                userBoutique.Save();
                floorTile.UserFloorTileInventory.Quantity += covered;
                floorTile.UserFloorTileInventory.Save();
                if (!_userDataService.HasUserUnlockItem(floorTile))
                {
                    _userDataService.AddUserUnlockItem(floorTile);
                }
                LayFloor();
                GameController.Instance.QuestService.UpdatePlaceFloorTile();
                GameController.Instance.ContestRequirementService.OnFloorChanged();
            }, LayFloor, close);
        }

        /// <summary>Floor cells of the loaded boutique with the tile (any tile for 0).</summary>
        public int GetFloorTileCount(int floorTileId)
        {
            return GetFloorTileCount(_boutiqueId, floorTileId, 0);
        }

        /// <summary>Floor cells with the tile (any for 0); distinct &gt; 0 counts each tile once.</summary>
        public int GetFloorTileCount(int boutiqueId, int floorTileId, int distinct)
        {
            var ids = GetFloorTileIds(boutiqueId).Where(x => floorTileId == 0 || x == floorTileId);
            return distinct > 0 ? ids.Distinct().Count() : ids.Count();
        }

        /// <summary>Floor cells whose tile carries the quest tags and the brand (any for 0).</summary>
        public int GetFloorTileCountByTagAndBrand(int boutiqueId, string tag, int brandId, int distinct)
        {
            var ids = GetFloorTileIds(boutiqueId).Where(x =>
            {
                FloorTile floorTile = _userDataService.GetFloorTile(x);
                return floorTile != null && (brandId == 0 || floorTile.BrandId == brandId) && FurnitureService.HasTags(floorTile, tag);
            });
            return distinct > 0 ? ids.Distinct().Count() : ids.Count();
        }

        /// <summary>The tiles on the loaded boutique's floor, each with its number of cells.</summary>
        public Dictionary<IAssetTag, int> GetFloorTileDict()
        {
            var dict = new Dictionary<IAssetTag, int>();
            foreach (var group in GetFloorTileIds(_boutiqueId).GroupBy(x => x))
            {
                FloorTile floorTile = _userDataService.GetFloorTile(group.Key);
                if (floorTile != null)
                {
                    dict[floorTile] = group.Count();
                }
            }
            return dict;
        }

        /// <summary>
        /// After an app update: saves made before 2.32 kept owned floor tiles without an unlock
        /// record; every tile in stock or on a floor is unlocked once (user config
        /// unlock_owned_floortile_2_32).
        /// </summary>
        public void OnUpgrade()
        {
            if (UserConfigService.Instance.GetInt(UserConfigKey.unlock_owned_floortile_2_32) == 1)
            {
                return;
            }
            var ids = _userDataService.GetFloorTileTable().ToList().Select(x => x.FloorTileId)
                .Where(x => _userDataService.GetUserFloorTileInventory(x).Quantity > 0)
                .Concat(GetFloorTileIds(0)).Distinct().ToList();
            foreach (int floorTileId in ids)
            {
                OmgFloorTile floorTile = GetOmgFloorTile(floorTileId);
                if (floorTile != null && !_userDataService.HasUserUnlockItem(floorTile))
                {
                    _userDataService.AddUserUnlockItem(floorTile);
                }
            }
            UserConfigService.Instance.SetInt(UserConfigKey.unlock_owned_floortile_2_32, 1);
        }

        /// <summary>Forgets the loaded shop's floor and tiles.</summary>
        public void Destroy()
        {
            TileSystem = null;
            TilePrefab = null;
            _floorTileDict.Clear();
        }
    }
}
