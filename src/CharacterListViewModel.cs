using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Services;

/// <summary>
/// The characters of the shop as view models, following the character service's list on each game
/// tick (customers come and go), each customer's bubble brought up to date. Their actions are
/// allowed in the normal mode while the character service allows normal actions.
/// </summary>
public class CharacterListViewModel : BaseViewModel
{
    private CharacterCollectionViewMode _mode;

    public CharacterListViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
        CharacterList = new ObservableCollection<CharacterViewModel>();
    }

    public ObservableCollection<CharacterViewModel> CharacterList { get; private set; }

    public CharacterCollectionViewMode Mode
    {
        get { return _mode; }
        private set
        {
            _mode = value;
            RaisePropertyChanged(() => Mode);
            RaisePropertyChanged(() => CanDoNormalAction);
        }
    }

    public bool CanDoNormalAction
    {
        get { return Mode == CharacterCollectionViewMode.Normal && GameController.Instance.CharacterService.CanDoNormalAction; }
    }

    public void Init()
    {
        Subscribe<CharacterCollectionViewChangeModeMessage>(message => Mode = message.ChangeTo);
        AddDisposable(GameController.Instance.CharacterService.WeakSubscribe(() => GameController.Instance.CharacterService.CanDoNormalAction,
            new EventHandler<PropertyChangedEventArgs>((s, e) => RaisePropertyChanged(() => CanDoNormalAction))));
        GameController.Instance.AddGameTickAction("CharacterListViewModel", OnGameTick);
    }

    private void OnGameTick(float gameTime)
    {
        var characters = GameController.Instance.CharacterService.CharacterList;
        foreach (var gone in CharacterList.Where(x => !characters.Contains(x.Character)).ToList())
        {
            CharacterList.Remove(gone);
        }
        foreach (var character in characters.Where(c => !CharacterList.Any(x => x.Character == c)).ToList())
        {
            CharacterList.Add(new CharacterViewModel(this, character));
        }
        foreach (var character in CharacterList)
        {
            character.UpdateButton();
        }
    }
}
