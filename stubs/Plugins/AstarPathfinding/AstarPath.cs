// Stands in for the A* Pathfinding asset as the game drives it: the AstarPath component (the
// active instance, its grid graph, Scan and queued graph updates) and Pathfinding.GraphUpdateObject.
// The grid graph keeps one walkable flag per node; no paths are searched here.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public Bounds bounds;
        public bool updatePhysics = true;
        public bool resetPenaltyOnPhysics = true;
        public bool modifyWalkability;
        public bool setWalkability;
    }

    public class GridGraph
    {
        public float nodeSize = 1;
        public int Width;
        public int Depth;
        public Vector3 center;
        private Vector2 size;
        private bool[] walkable = new bool[0];

        /// <summary>The graph's extent follows the node counts and size.</summary>
        public void UpdateSizeFromWidthDepth()
        {
            size = new Vector2(Width * nodeSize, Depth * nodeSize);
        }

        internal void Scan()
        {
            walkable = new bool[Mathf.Max(0, Width) * Mathf.Max(0, Depth)];
            for (int i = 0; i < walkable.Length; i++) walkable[i] = true;
        }

        /// <summary>Nodes whose centre lies in the bounds take the given walkability.</summary>
        internal void Apply(GraphUpdateObject guo)
        {
            if (!guo.modifyWalkability) return;
            var origin = center - new Vector3(size.x / 2, 0, size.y / 2);
            for (int z = 0; z < Depth; z++)
                for (int x = 0; x < Width; x++)
                {
                    var node = origin + new Vector3((x + 0.5f) * nodeSize, center.y, (z + 0.5f) * nodeSize);
                    Vector3 min = guo.bounds.min, max = guo.bounds.max;
                    bool inside = node.x >= min.x && node.x <= max.x && node.y >= min.y && node.y <= max.y && node.z >= min.z && node.z <= max.z;
                    if (inside && z * Width + x < walkable.Length) walkable[z * Width + x] = guo.setWalkability;
                }
        }
    }

    public class AstarData
    {
        public GridGraph gridGraph;

        public void Awake()
        {
            if (gridGraph == null) gridGraph = new GridGraph();
        }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData astarData = new AstarData();
    private readonly List<GraphUpdateObject> queued = new List<GraphUpdateObject>();

    private void Awake()
    {
        active = this;
        astarData.Awake();
    }

    private void OnDestroy()
    {
        if (active == this) active = null;
    }

    public void Scan()
    {
        astarData.Awake();
        astarData.gridGraph.Scan();
    }

    public void UpdateGraphs(GraphUpdateObject ob)
    {
        queued.Add(ob);
    }

    public void FlushGraphUpdates()
    {
        foreach (var guo in queued) astarData.gridGraph.Apply(guo);
        queued.Clear();
    }
}
