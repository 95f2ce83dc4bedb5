/*
 * Holds one user mystery box for display. The owner assigns UserMysteryBox, Position and
 * OnOpenCallback, then calls OnUserMysteryBoxChanged to choose a thumbnail from the box state and
 * reward type. The open command forwards the box and its Position to the callback, while BoxFade
 * and ShakeBox carry animation requests to the bound view.
 */
using System;
using SellaZo.Models.DB;
using SellaZo.Services;

public class MysteryBoxElementViewModel : BaseViewModel {

	public MysteryBoxElementViewModel() {}
	
	public UserMysteryBox UserMysteryBox { 
		get { return _UserMysteryBox; } 
		set { _UserMysteryBox = value; this.RaisePropertyChanged(() => this.UserMysteryBox); }
	}
	public string Thumbnail { 
		get { return _Thumbnail; } 
		set { _Thumbnail = value; this.RaisePropertyChanged(() => this.Thumbnail); }
	}
	public string AtlasThumbnail { 
		get { return _AtlasThumbnail; } 
		set { _AtlasThumbnail = value; this.RaisePropertyChanged(() => this.AtlasThumbnail); }
	}
	public Transition BoxFade { 
		get { return _BoxFade; } 
		set { _BoxFade = value; this.RaisePropertyChanged(() => this.BoxFade); }
	}
	public bool ShakeBox { 
		get { return _ShakeBox; } 
		set { _ShakeBox = value; this.RaisePropertyChanged(() => this.ShakeBox); }
	}

	#region Fields

	private UserMysteryBox _UserMysteryBox;
	private string _Thumbnail;
	private string _AtlasThumbnail;
	private Transition _BoxFade;
	private bool _ShakeBox;

	/// <summary>
	/// Plain field without change notification; it is passed unchanged to OnOpenCallback.
	/// </summary>
	public UnityEngine.Vector3 Position;
	public Action<UserMysteryBox, UnityEngine.Vector3> OnOpenCallback;
	#endregion
	
	#region Commands

	/// <summary>
	/// Created lazily once; the command does nothing while no callback is assigned.
	/// </summary>
	protected System.Windows.Input.ICommand _onSelectCommand;
	public System.Windows.Input.ICommand OnOpenCommand { 
		get {
			return this._onSelectCommand ?? (this._onSelectCommand = new Cirrious.MvvmCross.ViewModels.MvxCommand(() => {
				this.OnOpen();
			}));
		}	
	}
	
	protected void OnOpen(){
		if(OnOpenCallback != null)
			OnOpenCallback(UserMysteryBox, Position);
	}

	#endregion

	/// <summary>
	/// Requires UserMysteryBox to be set. A closed box clears Thumbnail. An open or shown box with
	/// an item-style reward fills Thumbnail, while currency, ticket and XP rewards fill
	/// AtlasThumbnail and clear Thumbnail. A None reward, or any other state, leaves both
	/// unchanged.
	/// </summary>
	public void OnUserMysteryBoxChanged() {
		if (this.UserMysteryBox.State == UserMysteryBox.BoxState.CLOSE) {
			this.Thumbnail = string.Empty;
		} else if (this.UserMysteryBox.State == UserMysteryBox.BoxState.OPEN || this.UserMysteryBox.State == UserMysteryBox.BoxState.SHOW) {
			switch (this.UserMysteryBox.RewardType) {
				case MysteryBoxTypeEnum.None:
					break;
				case MysteryBoxTypeEnum.Item:
				case MysteryBoxTypeEnum.Furniture:
				case MysteryBoxTypeEnum.Wallpaper:
				case MysteryBoxTypeEnum.FloorTile:
				case MysteryBoxTypeEnum.Pose:

					this.Thumbnail = this.UserMysteryBox.GetThumbnail (this.UserDataService);

					break;
				case MysteryBoxTypeEnum.LowCash:
				case MysteryBoxTypeEnum.MediumCash:
				case MysteryBoxTypeEnum.HighCash:
				case MysteryBoxTypeEnum.LowGem:
				case MysteryBoxTypeEnum.HighGem:
				case MysteryBoxTypeEnum.Ticket:
				case MysteryBoxTypeEnum.XP:

					this.AtlasThumbnail = this.UserMysteryBox.GetThumbnail (this.UserDataService);
					this.Thumbnail = string.Empty;

					break;
				default:
					break;
			}
		}
	}


	public enum Transition {
		FadeIn,
		FadeOut,
		InstantIn,
		InstantOut,
		PopInFromBox,
		InstantInBox,
		Pop
	}
}
