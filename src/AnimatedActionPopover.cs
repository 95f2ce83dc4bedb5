/*
 * Drives a popover Animator from two state properties, one for furniture and one for characters.
 * Each fires an animator trigger only when its value changes. Both write to the same Animator but
 * keep separate backing fields, so setting one does not update the other's change check.
 */
using UnityEngine;

public class AnimatedActionPopover : MonoBehaviour {

	public Animator Animator;
	public UIButton CoinButton;
	public UIButton CleanUpButton;
	public UIButton SoldOutButton;
	public UIButton VideoAdButton;

	private FurnitureViewModel.PopoverState _state;
	public FurnitureViewModel.PopoverState State
	{
		get { return _state; }
		set 
		{
			// Skipping equal values means assigning the same state again fires no second trigger.
			if (_state == value) return;
			
			_state = value;
			switch (value)
			{
			case FurnitureViewModel.PopoverState.None:
				Animator.SetTrigger(NONE);
				break;
			case FurnitureViewModel.PopoverState.Coin:
				Animator.SetTrigger(COIN_APPEAR);
				break;
			case FurnitureViewModel.PopoverState.CleanUp:
				Animator.SetTrigger(CLEANUP_APPEAR);
				break;
			case FurnitureViewModel.PopoverState.Waiting:
				Animator.SetTrigger(WAITING);
				break;
			case FurnitureViewModel.PopoverState.SoldOut:
				Animator.SetTrigger(SOLDOUT_APPEAR);
				break;
			}
		}
	}

	private CharacterViewModel.PopoverState _stateCharacter;
	public CharacterViewModel.PopoverState StateCharacter
	{
		get { return _stateCharacter; }
		set 
		{
			if (_stateCharacter == value) return;
			
			_stateCharacter = value;
			// Assist, Advice and VideoAd all play the cleanup_appear animation. A value with no
			// case is stored but fires no trigger.
			switch (value)
			{
			case CharacterViewModel.PopoverState.None:
				Animator.SetTrigger(NONE);
				break;
			case CharacterViewModel.PopoverState.Assist:
				Animator.SetTrigger(CLEANUP_APPEAR);
				break;
			case CharacterViewModel.PopoverState.Advice:
				Animator.SetTrigger(CLEANUP_APPEAR);
				break;
			case CharacterViewModel.PopoverState.Waiting:
				Animator.SetTrigger(WAITING);
				break;
			case CharacterViewModel.PopoverState.VideoAd:
				Animator.SetTrigger(CLEANUP_APPEAR);
				break;
			}
		}
	}

	private const string WAITING = "waiting";
	private const string NONE = "none";
	private const string COIN_APPEAR = "coin_appear";
	private const string CLEANUP_APPEAR = "cleanup_appear";
	private const string SOLDOUT_APPEAR = "soldout_appear";

}
