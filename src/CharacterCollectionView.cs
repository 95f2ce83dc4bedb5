using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using UnityEngine;

/// <summary>
/// The shop's customers and staff as the player touches them, over CharacterListViewModel: each
/// character has its action popover (assist, advice, video customer) following it; a tapped staff
/// member gets its info view (GameController.CurrentCharacterInfoView), with its dress-up button.
/// </summary>
public class CharacterCollectionView : BaseView<CharacterListViewModel>
{
	private readonly Dictionary<CharacterViewModel, CharacterActionPopover> _actionPopovers = new Dictionary<CharacterViewModel, CharacterActionPopover>();

	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
		{
			AddDisposable(ViewModel.CharacterList.WeakSubscribe((s, e) => OnListChanged()));
			OnListChanged();
		});
	}

	private void OnListChanged()
	{
		foreach (var gone in _actionPopovers.Keys.Where(x => !ViewModel.CharacterList.Contains(x)).ToList())
		{
			Destroy(_actionPopovers[gone].gameObject);
			_actionPopovers.Remove(gone);
		}
		foreach (var character in ViewModel.CharacterList.Where(x => !_actionPopovers.ContainsKey(x)).ToList())
		{
			_actionPopovers[character] = Create<CharacterActionPopover>("Views/UI/CharacterActionPopover", character);
		}
	}

	/// <summary>A tap on a character: a staff member's info view opens over it, in place of any other.</summary>
	public void OnCharacterTapped(CharacterView characterView)
	{
		var character = ViewModel.CharacterList.FirstOrDefault(x => x.Character == characterView.Character);
		if (character == null || !character.IsStaff || !ViewModel.CanDoNormalAction)
			return;
		var current = GameController.Instance.CurrentCharacterInfoView;
		if (current != null)
		{
			Destroy(current.gameObject);
		}
		var info = Create<CharacterInfoView>("Views/WorldOverlay/CharacterInfoView", character);
		info.Follow.Target = characterView.transform;
		GameController.Instance.CurrentCharacterInfoView = info;
	}

	private T Create<T>(string prefab, CharacterViewModel character) where T : BaseView<CharacterViewModel>
	{
		var view = ((GameObject)Instantiate(Resources.Load(prefab))).GetComponent<T>();
		view.transform.SetParent(transform, false);
		view.DataContext = character;
		var popover = view as CharacterActionPopover;
		if (popover != null)
		{
			popover.Follow.Target = GameController.Instance.CharacterService.CharacterViewList.Where(x => x && x.Character == character.Character).Select(x => x.transform).FirstOrDefault();
		}
		return view;
	}
}
