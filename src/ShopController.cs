/*
 * Switches a shop between a preview view and its editable components, and sizes an A* grid graph
 * to fit the shop's grid. Awake hides both containers. EnablePreviewShop shows the preview and
 * flies the camera to ExpandArea, while EnableShopComponent shows the components and rebuilds the
 * graph.
 */
using Cirrious.CrossCore;
using EvdaFen.Simulation;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShopController : MonoBehaviour
{

    [Header("Preview")]
    public GameObject PreviewContainer;
    public GameObject ExpandArea;
    public Color PreviewColorFrom;
    public Color PreviewColorTo;

    [Header("Shop Component")]
    public GameObject ShopComponentContainer;
    public BoutiqueIndexer BoutiqueIndexer;

    public GameObject WallContainer;
    public GameObject[] WallSectionArray;

    public List<Collider> WallIntersectList;
    public Wall WallIntersectReplacement;
    public float NodeSize = 1f;

	void Awake ()
	{
        if (PreviewContainer)
        {
		    PreviewContainer.SetActive(false);
        }

        if (ShopComponentContainer)
	    {
	        ShopComponentContainer.SetActive(false);
	    }
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void EnablePreviewShop()
    {
        ShopComponentContainer.SetActive(false);
        PreviewContainer.SetActive(true);

        var position = ExpandArea.transform.position;
        CameraController.Instance.FlyTo(position,true);
    }

    public void EnableShopComponent()
    {
        ShopComponentContainer.SetActive(true);
        PreviewContainer.SetActive(false);

        UpdateGrid(NodeSize);
    }

    public void UpdateGrid(float nodeSize = 0)
    {
        // Zero means the NodeSize field is used.
        if (nodeSize == 0)
            nodeSize = NodeSize;
        var shopControl = this;
        var grid = shopControl.GetComponentInChildren<GFRectGrid>();
        var size = grid.renderTo - grid.renderFrom;

        var path = shopControl.GetComponentInChildren<AstarPath>();
        path.astarData.Awake();
        var gridGraph = path.astarData.gridGraph;
        gridGraph.nodeSize = nodeSize;
        gridGraph.Width = (int)(size.x / gridGraph.nodeSize);
        // The depth and center add 3 units in front of the grid. A grid of 10 by 7 with node size
        // 1 gives Width 10, Depth 10 and center (5, 0, 2), covering z from -3 to 7.
        gridGraph.Depth = (int)((size.z + 3) / gridGraph.nodeSize);
        gridGraph.center = new Vector3(size.x / 2, 0, (size.z + 3) / 2 - 3);
        gridGraph.UpdateSizeFromWidthDepth();
        path.Scan();
    }

    private Vector3 GetGridCenter(GFRectGrid grid)
    {
        var from =
            new Vector3(grid.renderFrom.x, grid.renderFrom.y, grid.renderFrom.z - 3);
        var size = (grid.renderTo - from)/2;
        return size;
    }

    private GameObject GetGameObject(GameObject go, string name)
    {
        // Searches inactive descendants too and matches names case-insensitively. When nothing
        // matches, FirstOrDefault yields null and the .gameObject access throws.
        return
            go.GetComponentsInChildren<Transform>(true).Where(x => x.name.ToLower().Contains(name.ToLower())).
                FirstOrDefault().gameObject;
    }
}
