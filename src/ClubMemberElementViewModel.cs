/*
 * Defines a view model that adds no state or behaviour to BaseViewModel.
 */
using Cirrious.MvvmCross.ViewModels;

public class ClubMemberElementViewModel : BaseViewModel
{
    public ClubMemberElementViewModel()
    {

    }
}
