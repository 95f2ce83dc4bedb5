/*
 * One content slot of an opened collection in the mystery panel. A tap hands this element to
 * OnSelectedCallback; the thumbnail is the content's own picture.
 */
using System;
using SellaZo.Models.DB;

public class MysteryContentElementViewModel : BaseViewModel {

	public MysteryContentElementViewModel() {}

	public MysterySetContent MysterySetContent {
		get { return _MysterySetContent; }
		set { _MysterySetContent = value; this.RaisePropertyChanged(() => this.MysterySetContent); }
	}
	public string Thumbnail {
		get { return _Thumbnail; }
		set { _Thumbnail = value; this.RaisePropertyChanged(() => this.Thumbnail); }
	}

	#region Fields

	private MysterySetContent _MysterySetContent;
	private string _Thumbnail = string.Empty;

	public Action<MysteryContentElementViewModel> OnSelectedCallback;
	#endregion

	#region Commands

	protected System.Windows.Input.ICommand _onOpenCommand;
	public System.Windows.Input.ICommand OnOpenCommand {
		get {
			return this._onOpenCommand ?? (this._onOpenCommand = new Cirrious.MvvmCross.ViewModels.MvxCommand(() => {
				if (OnSelectedCallback != null)
					OnSelectedCallback(this);
			}));
		}
	}

	#endregion

	/// <summary>
	/// MysterySetContent must be set first.
	/// </summary>
	public void OnMysteryContentChanged() {
		this.Thumbnail = this.UserDataService.GetThumbnail(
			UserUnlockItem.GetUnlockTypeEnum(this.MysterySetContent.ContentTypeName), this.MysterySetContent.ContentId);
	}
}
