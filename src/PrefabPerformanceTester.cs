/*
 * An editor context-menu benchmark instantiates PrefabForTest Count times and logs the elapsed
 * milliseconds. Each iteration also constructs a FurnitureViewModel with null arguments, so its
 * construction cost is included in the measured time.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PrefabPerformanceTester : MonoBehaviour
{
    public GameObject PrefabForTest;
    public int Count;

	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    [ContextMenu("InstantiatePrefab")]
    public void InstantiateTestPrefab()
    {
        if (PrefabForTest != null)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            for (int i = 0; i < Count; i++)
            {
                FurnitureViewModel vm = new FurnitureViewModel(null,null);
                Instantiate(PrefabForTest);
            }
            sw.Stop();

            Debug.Log("Instantiate time:" + sw.ElapsedMilliseconds);
        }
    }
}
