using UnityEngine;

public class AlwaysFollow : MonoBehaviour {
    public Transform target;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Moves only while it has at least one child and a target; otherwise it stays where it is.
        if (this.transform.childCount > 0 && target != null)
        {
            this.transform.position = target.position;
        }
	}
}
