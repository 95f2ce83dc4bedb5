/*
 * Hides its GameObject once its box collider's bounds overlap the collider of
 * BaseGridSystem.Instance, checked every frame. CheckCollisionAction works as an on switch: Update
 * tests only while it is non-null, and a hit clears it.
 */
using System;
using UnityEngine;

public class SelfHideBehaviour : MonoBehaviour
{
    public BoxCollider MyCollider;
    public BoxCollider HerCollider;

    private Action<Collider> CheckCollisionAction;

    private void OnEnable()
    {
        if (MyCollider == null)
        {
            MyCollider = GetComponent<BoxCollider>();
        }
        FindHer();
        CheckCollisionAction += (collider =>
        {
            CheckAndDisableSelf(collider);
        });
    }

    private void FindHer()
    {
        if (HerCollider == null && BaseGridSystem.Instance != null)
        {
            HerCollider = BaseGridSystem.Instance.Collider;
        }
    }

    private void CheckAndDisableSelf(Collider collider)
    {
        // Compares axis-aligned world bounds, not the exact collider shapes.
        if (MyCollider.bounds.Intersects(collider.bounds))
        {
            gameObject.SetActive(false);
            CheckCollisionAction = null;
        }
    }

	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (MyCollider != null && CheckCollisionAction != null && HerCollider != null)
	    {
	        CheckAndDisableSelf(HerCollider);
	    }
	    // Retried every frame until the grid system exists and supplies its collider.
	    FindHer();
	}
}
