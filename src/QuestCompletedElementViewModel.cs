/*
 * Backs a completed-quest list entry: the constructor copies the title, texture names and dialog
 * flags from a quest, and ChangeElement later swaps in another entry's quest so one view model can
 * be reused. The two replay commands are built lazily and read the current quest when run. When
 * the user data service allows it, they open a single-avatar dialog for that quest's opening or
 * closing slide show. An id of 0 counts as no dialog, which is what drives HaveOpenDialog and
 * HaveCloseDialog.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using System.Windows.Input;

public class QuestCompletedElementViewModel : BaseViewModel
{

	private string _questTitle;
	private string _characterTextureName;
	private string _textureRewardedItemName;

	private bool _iconBgEnabled; // in Shopping, if there has any reward as a bg for the icon, enable this item

	private bool _updateContent;
	
	private int _QuestId;
	private bool _haveOpenDialog;
	private bool _haveCloseDialog;
	
    private SellaZo.Services.OmgQuest _quest;

	private ICommand _replayStartCommand;
	private ICommand _replayEndCommand;

    /// <summary>
    /// A null quest leaves every property at its default except IconBgEnabled, which is set to
    /// false, and UpdateContent is then never raised.
    /// </summary>
    public QuestCompletedElementViewModel(SellaZo.Services.OmgQuest q,
	                                      string characterTextureName, 
	                                      string textureRewardedItemName)
    {
        _quest = q;

		IconBgEnabled = false;

        if (_quest != null)
        {
			QuestId = _quest.QuestId;
            QuestTitle = _quest.Title;
			CharacterTextureName = characterTextureName;
			TextureRewardedItemName = textureRewardedItemName;

			HaveOpenDialog = _quest.OpenDialogId != 0;

			HaveCloseDialog = _quest.CloseDialogId != 0;
			

			UpdateContent = true;
			// The icon background turns on only when the rewarded texture name contains
			// "Occasions"; any other name, or null, keeps it off.
			if(TextureRewardedItemName != null && TextureRewardedItemName.Contains("Occasions"))
			{
				IconBgEnabled = true;
			}
        }


	}

	public string QuestTitle
	{
		get { return _questTitle; }
    		set
    		{
				_questTitle = value;
				RaisePropertyChanged(()=>QuestTitle);
    		}
	}

	public string CharacterTextureName
	{
		get { return _characterTextureName; }
		set
		{
			_characterTextureName = value;
			RaisePropertyChanged(()=>CharacterTextureName);
		}
	}

	public string TextureRewardedItemName
	{
		get { return _textureRewardedItemName; }
		set
		{
			_textureRewardedItemName = value;
			RaisePropertyChanged(()=>TextureRewardedItemName);
		}
	}


	public bool IconBgEnabled
	{
		get { return _iconBgEnabled; }
		set
		{
			_iconBgEnabled = value;
			RaisePropertyChanged (() => IconBgEnabled);
		}
	}

	public bool UpdateContent
	{
		get{return _updateContent;}
		set{ _updateContent = value; RaisePropertyChanged (()=>UpdateContent);}
	}

	public int QuestId
	{
		get{return _QuestId;}
		set{_QuestId = value; RaisePropertyChanged (() => QuestId);}
	}

	public bool HaveOpenDialog
	{
		get{return _haveOpenDialog;}
		set{ _haveOpenDialog = value; RaisePropertyChanged (()=>HaveOpenDialog);}
	}

	public bool HaveCloseDialog
	{
		get{return _haveCloseDialog;}
		set{ _haveCloseDialog = value; RaisePropertyChanged (()=>HaveCloseDialog);}
	}

	public SellaZo.Services.OmgQuest Quest
	{
			get { return this._quest; }
	}

	public ICommand ReplayStartCommand
	{	
		get
		{
			// Created once and cached; because the lambda reads _quest when it runs, after
			// ChangeElement it replays the new quest's opening dialog.
			this._replayStartCommand = this._replayStartCommand ?? new MvxCommand(() =>
			{
				if (this._quest != null)
				{
					if(this.UserDataService.CanPlayDialog(this._quest.OpenDialogId))
					{
						var param = new SingleAvatarDialogViewModel.Parameters() 
						{
							SlideShowId = this._quest.OpenDialogId,
							AutoSwitchStatusBar = false
						};
						this.ShowViewModel<SingleAvatarDialogViewModel>(param);
					}

				}
			});
			
			return this._replayStartCommand;
		}
	}
	
	public ICommand ReplayEndCommand
	{	
		get
		{
			// Works like ReplayStartCommand but plays the closing dialog id.
			this._replayEndCommand = this._replayEndCommand ?? new MvxCommand(() =>
			{
				if (this._quest != null)
				{
					if(this.UserDataService.CanPlayDialog(this._quest.CloseDialogId))
					{
						var param = new SingleAvatarDialogViewModel.Parameters() 
						{
							SlideShowId = this._quest.CloseDialogId,
							AutoSwitchStatusBar = false
						};
						this.ShowViewModel<SingleAvatarDialogViewModel>(param);
					}
				}
			});
			
			return this._replayEndCommand;
		}
	}

	/// <summary>
	/// Both this entry's and qcvm's Quest must be non-null, since their ids are compared directly;
	/// equal ids leave everything unchanged.
	/// </summary>
	public void ChangeElement(QuestCompletedElementViewModel qcvm)
	{
		if (this.Quest.QuestId == qcvm.Quest.QuestId)
			return;

		// Reset first so that a previous "Occasions" background does not carry over when the new
		// texture name lacks it.
		IconBgEnabled = false;

		_quest = qcvm.Quest;

		HaveOpenDialog = _quest.OpenDialogId != 0;
		
		HaveCloseDialog = _quest.CloseDialogId != 0;

		QuestTitle = qcvm.QuestTitle;
		// Null or empty texture names from qcvm become string.Empty.
		CharacterTextureName = !string.IsNullOrEmpty(qcvm.CharacterTextureName) ? qcvm.CharacterTextureName : string.Empty;
		TextureRewardedItemName = !string.IsNullOrEmpty(qcvm.TextureRewardedItemName) ? qcvm.TextureRewardedItemName : string.Empty;
		
		if(TextureRewardedItemName != null && TextureRewardedItemName.Contains("Occasions"))
		{
			IconBgEnabled = true;
			// Here UpdateContent is raised only for "Occasions" rewards, unlike the constructor,
			// which sets it for every non-null quest.
			UpdateContent = true;
		}
		
		// QuestId changes last, after the other properties already hold the new quest's values.
		QuestId = qcvm.Quest.QuestId;
	}
}
