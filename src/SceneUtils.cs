/*
 * Editor helper whose Check context menu logs how many BaseGridController components the scene
 * holds and each one's GameObject name.
 */
using UnityEngine;

public class SceneUtils : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    [ContextMenu("Check")]
    void Check()
    {
        var objs = FindObjectsOfType<BaseGridController>();
        if (objs != null)
        {
            Debug.Log("Object count:" + objs.Length);
            for (int i = 0; i < objs.Length; i++)
            {
                // Passing the GameObject as context lets a click on the log entry highlight it.
                Debug.Log("Game Object:" + objs[i].gameObject.name,objs[i].gameObject);
            }
        }
        else
        {
            Debug.Log("No such controller in scene!!");
        }
    }
}
