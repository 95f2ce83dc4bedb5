/*
 * Asset holding three lists of tile brushes, creatable from Unity's Create menu.
 */
using System.Collections.Generic;
using Rotorz.Tile;
using UnityEngine;

[CreateAssetMenu]
public class OccupiedBrushSettings : ScriptableObject 
{
	public List<Brush> OccupiedBrushes;
	public List<Brush> DecorationBrushes;
	public List<Brush> ContainerBrushes;
}
