/*
 * The dress-up screen's tab strip. Each tab carries the value of the DressupViewModel tab it opens,
 * so DressupViewModel.OnTabSelectedCommand (which takes the tab as an int) can be run with it.
 */
public class DressupTabContainerViewModel : BaseViewModel
{
    public enum ETab
    {
        Accessories = DressupViewModel.DressupTabEnum.Accessory,
        Items = DressupViewModel.DressupTabEnum.Fashion,
        Brands = DressupViewModel.DressupTabEnum.Brand,
        Rewards = DressupViewModel.DressupTabEnum.Contest,
    }
}
