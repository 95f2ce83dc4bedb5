/*
 * Mirrors two bool properties into same-named animator parameters, writing only on change, and
 * turns Active on at Start.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatedEmptyCallToAction : MonoBehaviour 
{
	private Animator _mAnimator;
	private Animator _animator
	{
		get 
		{ 
			// Fetches the Animator on first use and caches it for later calls.
			if (_mAnimator == null) _mAnimator = GetComponent<Animator>();
			return _mAnimator; 
		}
	}

	private const string SHOWING = "showing";
	private bool _showing;
	public bool Showing
	{
		get { return _showing; }
		set 
		{ 
			if (_showing == value) return;
			
			_showing = value;
			_animator.SetBool(SHOWING, value);
		}
	}

	private const string ACTIVE = "active";
	private bool _active;
	public bool Active
	{
		get { return _active; }
		set 
		{ 
			if (_active == value) return;
			
			_active = value;
			_animator.SetBool(ACTIVE, value);
		}
	}

	/// <summary>
	/// Active starts false, so this assignment passes the change check and pushes true to the
	/// animator. Showing is never pushed until it is first set true.
	/// </summary>
	public void Start()
	{
		Active = true;
	}

}
