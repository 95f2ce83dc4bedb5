// The scene's "TileController" object: GameController initialises it with the save, then hands
// it to the FloorTileService, for which it lays the floor tiles on the shop's floor grid.
using System.Collections.Generic;
using Rotorz.Tile;
using UnityEngine;

namespace SellaZo.Services
{
    public class TileController : MonoBehaviour
    {
        public UserDataService UserDataService { get; private set; }

        public void Init(UserDataService userDataService)
        {
            UserDataService = userDataService;
        }

        /// <summary>Paints each floor cell, row by row, with its tile's id.</summary>
        public void LayFloor(TileSystem floor, IList<int> tileIds)
        {
            floor.BeginBulkEdit();
            for (int i = 0; floor.ColumnCount > 0 && i < tileIds.Count && i / floor.ColumnCount < floor.RowCount; i++)
            {
                new Brush { tilesetIndex = tileIds[i], solid = false }.Paint(floor, i / floor.ColumnCount, i % floor.ColumnCount);
            }
            floor.EndBulkEdit();
        }
    }
}
