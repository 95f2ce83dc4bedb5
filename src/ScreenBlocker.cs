using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds only panel and button references; it has no behaviour of its own.
/// </summary>
public class ScreenBlocker : MonoBehaviour
{
    public UIPanel Panel;
    public UIButton Button;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
