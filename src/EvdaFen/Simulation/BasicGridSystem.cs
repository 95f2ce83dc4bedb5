using System.Collections.Generic;
using Rotorz.Tile;
using UnityEngine;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// An occupancy grid over tile systems: square [x, z] is one world unit, covering x..x+1 and
	/// z..z+1, and a square is occupied while its tile is solid. This base has one layer,
	/// OccupiedMatrix, painted with OccupiedBrushes; subclasses add layers by overriding
	/// GetOccupiedMatrix and GetOccupiedBrushes.
	/// </summary>
	public abstract class BasicGridSystem : GridSystem
	{
		public TileSystem OccupiedMatrix;
		public List<Brush> OccupiedBrushes;

		public virtual TileSystem GetOccupiedMatrix(int layer)
		{
			return OccupiedMatrix;
		}

		public virtual List<Brush> GetOccupiedBrushes(int layer)
		{
			return OccupiedBrushes;
		}

		/// <summary>
		/// A square outside the grid counts as occupied.
		/// </summary>
		public virtual bool IsOccupied(int x, int z, int layer)
		{
			var matrix = GetOccupiedMatrix(layer);
			return matrix == null || !matrix.InBounds(x, z) || matrix.IsSolid(x, z);
		}

		/// <summary>
		/// Layer 0, the occupied layer.
		/// </summary>
		public bool IsOccupied(int x, int z)
		{
			return IsOccupied(x, z, 0);
		}

		/// <summary>
		/// The squares, as [x, z], whose centres lie in the box of the given size around position
		/// (on x and z; a centre on the box's lower edge is outside, one on its upper edge inside).
		/// A unit box gives the one square that holds position. A box too small to hold any centre
		/// gives the square that holds position.
		/// </summary>
		public IEnumerable<int[]> BreakUpObstacle(Vector3 position, Vector3 scale)
		{
			int minX = FirstSquareAbove(position.x - scale.x / 2), maxX = FirstSquareAbove(position.x + scale.x / 2);
			int minZ = FirstSquareAbove(position.z - scale.z / 2), maxZ = FirstSquareAbove(position.z + scale.z / 2);
			if (minX >= maxX || minZ >= maxZ)
			{
				yield return new[] { Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.z) };
				yield break;
			}
			for (var x = minX; x < maxX; x++)
			for (var z = minZ; z < maxZ; z++)
				yield return new[] { x, z };
		}

		/// <summary>
		/// The first square whose centre (i + 0.5) lies above coordinate.
		/// </summary>
		private static int FirstSquareAbove(float coordinate)
		{
			return Mathf.FloorToInt(coordinate + 0.5f);
		}

		/// <summary>
		/// Paints the square on the layer's matrix with occupiedValue as its tile index. The square
		/// is solid while occupied is set and the value is above 0; a value that falls to 0 frees it.
		/// </summary>
		public void SetOccupied(int x, int z, int layer, bool occupied, int occupiedValue)
		{
			var matrix = GetOccupiedMatrix(layer);
			if (matrix == null || !matrix.InBounds(x, z))
				return;
			new Brush { tilesetIndex = occupiedValue, solid = occupied && occupiedValue > 0 }.Paint(matrix, x, z);
		}
	}
}
