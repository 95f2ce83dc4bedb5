/*
 * One collection tile of the mystery panel: the player's set row, the set it belongs to, whether
 * the player may open it (level and quest) and its icon. A tap hands the row to OnSelectedCallback.
 */
using System;
using SellaZo.Models.DB;
using SellaZo.Services;

public class MysterySetElementViewModel : BaseViewModel {

	public MysterySetElementViewModel() {}

	public UserMysterySet UserMysterySet {
		get { return _UserMysterySet; }
		set { _UserMysterySet = value; this.RaisePropertyChanged(() => this.UserMysterySet); }
	}
	public MysterySet MysterySet {
		get { return _MysterySet; }
		set { _MysterySet = value; this.RaisePropertyChanged(() => this.MysterySet); }
	}
	public bool IsUnLocked {
		get { return _IsUnLocked; }
		set { _IsUnLocked = value; this.RaisePropertyChanged(() => this.IsUnLocked); }
	}
	public string Thumbnail {
		get { return _Thumbnail; }
		set { _Thumbnail = value; this.RaisePropertyChanged(() => this.Thumbnail); }
	}

	#region Fields

	private UserMysterySet _UserMysterySet;
	private MysterySet _MysterySet;
	private bool _IsUnLocked;
	private string _Thumbnail = string.Empty;

	public Action<UserMysterySet> OnSelectedCallback;
	#endregion

	#region Commands

	protected System.Windows.Input.ICommand _onOpenCommand;
	public System.Windows.Input.ICommand OnOpenCommand {
		get {
			return this._onOpenCommand ?? (this._onOpenCommand = new Cirrious.MvvmCross.ViewModels.MvxCommand(() => {
				if (OnSelectedCallback != null)
					OnSelectedCallback(UserMysterySet);
			}));
		}
	}

	#endregion

	/// <summary>
	/// UserMysterySet must be set first. Refreshes the set, its lock state (level and required
	/// quest) and its icon; a set not downloaded yet shows no icon.
	/// </summary>
	public void OnUserMysteryBoxChanged() {
		this.MysterySet = GameController.Instance.MysteryService.GetMysterySet(this.UserMysterySet);
		if (this.MysterySet == null)
			return;
		this.IsUnLocked = this.MysterySet.IsLevelUnlocked(this.UserDataService)
			&& this.MysterySet.IsQuestUnlocked(GameController.Instance.QuestService);
		this.Thumbnail = this.MysterySet.IsMysterySetDownloaded ? this.MysterySet.FullIconPath : string.Empty;
	}
}
