// Stands in for the Rotorz tile system asset: TileSystem (a grid of rows x columns holding
// TileData), TileData and Brush (paints one tile). The grid is real; nothing is drawn.
using UnityEngine;

namespace Rotorz.Tile
{
    public class TileData
    {
        public int tilesetIndex;
        public bool solid;
    }

    public class Brush
    {
        /// <summary>What a tile painted with this brush holds.</summary>
        public int tilesetIndex;
        public bool solid = true;

        public void Paint(TileSystem system, int row, int column)
        {
            system.SetTile(row, column, new TileData { tilesetIndex = tilesetIndex, solid = solid });
        }
    }

    public class TileSystem : MonoBehaviour
    {
        private TileData[,] tiles = new TileData[0, 0];
        private int bulkEditDepth;

        public int RowCount { get { return tiles.GetLength(0); } }
        public int ColumnCount { get { return tiles.GetLength(1); } }

        /// <summary>Sizes the grid, as the editor does when the tile system is made; all tiles empty.</summary>
        public void CreateSystem(int rows, int columns)
        {
            tiles = new TileData[rows, columns];
        }

        public bool InBounds(int row, int column)
        {
            return row >= 0 && row < RowCount && column >= 0 && column < ColumnCount;
        }

        /// <summary>Null for an empty tile or one outside the grid.</summary>
        public TileData GetTile(int row, int column)
        {
            return InBounds(row, column) ? tiles[row, column] : null;
        }

        public bool IsSolid(int row, int column)
        {
            var tile = GetTile(row, column);
            return tile != null && tile.solid;
        }

        internal void SetTile(int row, int column, TileData tile)
        {
            if (InBounds(row, column)) tiles[row, column] = tile;
        }

        /// <summary>Bulk edits only batch the refresh of what is drawn; the grid changes at once.</summary>
        public void BeginBulkEdit() { bulkEditDepth++; }
        public void EndBulkEdit() { if (bulkEditDepth > 0) bulkEditDepth--; }

        public void EraseAllTiles()
        {
            tiles = new TileData[RowCount, ColumnCount];
        }
    }
}
