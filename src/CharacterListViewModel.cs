using System.Collections.ObjectModel;
using SellaZo.Services;

/// <summary>
/// The characters of the shop as view models. Their actions are allowed while the character
/// service allows normal actions.
/// </summary>
public class CharacterListViewModel : BaseViewModel
{
    public CharacterListViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
        CharacterList = new ObservableCollection<CharacterViewModel>();
    }

    public ObservableCollection<CharacterViewModel> CharacterList { get; private set; }

    public bool CanDoNormalAction
    {
        get { return GameController.Instance.CharacterService.CanDoNormalAction; }
    }
}
