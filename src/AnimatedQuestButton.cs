/*
 * Mirrors Animated and Showing into animator bools, starts animating at Start, and forces Animated
 * on whenever Showing becomes true.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatedQuestButton : MonoBehaviour 
{
	public static string ANIMATED = "animated";
    public static string SHOWING = "showing";

	private Animator _mAnimator;
	private Animator _animator
	{
		get 
        { 
			if (_mAnimator == null) _mAnimator = GetComponent<Animator>();
			return _mAnimator; 
		}
	}

    public UILabel LabelQuestState;
    public UIButton Button;
    public GameObject TimeImageIndicator;

    private bool _animated;
	public bool Animated
	{
		get { return _animated; }
		set 
		{ 
            // The backing field is stored even when the animator is not initialized, so the
            // animator can lag behind the getter until the next assignment. There is no equality
            // check, so every assignment is pushed.
            if (_animator != null && _animator.isInitialized)
			    _animator.SetBool(ANIMATED, value);
            _animated = value;
		}
	}

    private bool _showing;
    public bool Showing
    {
        get { return _showing; }
        set
        {
            if (_animator != null && _animator.isInitialized)
                _animator.SetBool(SHOWING, value);
            _showing = value;

            // Setting Showing to false leaves Animated as it was.
            if (_showing)
                Animated = true;
        }
    }

    public void Start()
    {
        Animated = true;
    }

    public void StopAnimation()
    {
        Animated = false;
    }
}
