/*
 * Pushes a ready count into the Animator's ready_count integer while the object is active in the
 * hierarchy.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatedMapButton : MonoBehaviour 
{
	private const string READY_COUNT = "ready_count";
	
	private Animator _mAnimator;
	private Animator _animator
	{
		get 
		{ 
			if (_mAnimator == null) _mAnimator = GetComponent<Animator>();
			return _mAnimator; 
		}
	}
	
	private int _readyCount;
	public int ReadyCount
	{
		get { return _readyCount; }
		set 
		{ 
			// While inactive, the value is dropped, not stored. The getter keeps returning the
			// last value set while active, and a re-enabled object is not resynced.
			if (!_animator.gameObject.activeInHierarchy) return;
			
			_animator.SetInteger(READY_COUNT, value);
			_readyCount = value;
		}
	}
}
