/*
 * Fills the panel announcing a started contest. ViewDidLoad binds the go and close buttons, the
 * contest image, the countdown timer, and the great-reward texture and its placeholder. The title,
 * description, reward values, score percentages, and rank tiers with their gem counts are copied
 * once from the view model as plain text. Helpers map the contest kind to an icon sprite, and a
 * reward type string to a coin or gem sprite. None of the bindings take effect until Apply runs at
 * the end, after the coming-contest grid is repositioned.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using UnityEngine;

[MvxUnityView("Views/UI/ContestStartedPanelView")]
public class ContestStartedPanelView : BaseCollectionViewController<ContestStartedPanelViewModel>
{
	public UILabel ContestNameText;
	public UITexture ContestImage;
	public UISprite ContestTypeSprite;
	public UILabel ContestDescriptionText;
    public UILabel ContestTimerText;

	public GameObject ComingContest1;
	public UILabel ComingContestNameText1;
	public UITexture ComingContestImage1;
	public UISprite ComingContestTypeSprite1;
	public UILabel ComingContestTimerText1;

	public GameObject ComingContest2;
	public UILabel ComingContestNameText2;
	public UITexture ComingContestImage2;
	public UISprite ComingContestTypeSprite2;
	public UILabel ComingContestTimerText2;

	public GameObject ComingContest3;
	public UILabel ComingContestNameText3;
	public UITexture ComingContestImage3;
	public UISprite ComingContestTypeSprite3;
	public UILabel ComingContestTimerText3;

	public UIGrid ComingContestGrid;

	public UIButton GoButton;
	public UIButton CloseButton;

	public UILabel LabelRewardEntry;
	public UILabel LabelRewardGood;
	public UILabel LabelScoreEntry;
	public UILabel LabelScoreGood;
	public UILabel LabelScoreGreat;
    public UILabel LabelTopLow;
    public UILabel LabelTopMid;
    public UILabel LabelTopHigh;
    public UILabel LabelTopLowGems;
    public UILabel LabelTopMidGems;
    public UILabel LabelTopHighGems;
    public UISprite ImageRewardEntryCurrent;
	public UISprite ImageRewardGoodCurrent;
	public UILabel RewardName;
	public UITexture TextureRewardGreat;
	public UISprite ImageHidden;

	private const string CoinSprite = "coin";
	private const string GemSprite = "gem";

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		var bindingSet = this.CreateBindingSet<ContestStartedPanelView, ContestStartedPanelViewModel>();

		bindingSet.Bind(GoButton)
			.To(vm => vm.GoContestCommand);

		bindingSet.Bind(CloseButton)
			.To(vm => vm.CloseCommand);

		bindingSet.Bind(ContestImage)
			.To(vm => vm.ContestImageTextureName);
		ContestNameText.text = ViewModel.Contest.Title;
		ContestDescriptionText.text = ViewModel.Contest.Detail;
		// Unlike the title and description, the timer is bound, so the label follows changes to
		// RemainTime through the TimerText converter, with 3 passed as the converter parameter.
		bindingSet.Bind(ContestTimerText).To(vm => vm.RemainTime).WithConversion(Converters.TimerText, 3);
		ContestTypeSprite.spriteName = GetShopSpriteName(ViewModel.Contest);

		// Each reward sprite is hidden unless its type string names a coin or gem.
		ChangeCurrentSprite(ImageRewardEntryCurrent, ViewModel.RewardParticipantType);
		ChangeCurrentSprite(ImageRewardGoodCurrent, ViewModel.RewardGoodType);
		LabelRewardEntry.text = ViewModel.RewardParticipantValue.ToString();
		LabelRewardGood.text = ViewModel.RewardGoodValue.ToString();

		LabelScoreEntry.text = string.Format("{0}%", ViewModel.BasePercentage);
		LabelScoreGood.text = string.Format("{0}%", ViewModel.GoodPercentage);
		LabelScoreGreat.text = string.Format("{0}%", ViewModel.GreatPercentage);

        // Rank thresholds and gem counts are copied once as plain numbers, so later view model
        // changes do not reach these labels.
        LabelTopLow.text = ViewModel.TopLow.ToString();
        LabelTopMid.text = ViewModel.TopMid.ToString();
        LabelTopHigh.text = ViewModel.TopHigh.ToString();
        LabelTopLowGems.text = ViewModel.TopLowGems.ToString();
        LabelTopMidGems.text = ViewModel.TopMidGems.ToString();
        LabelTopHighGems.text = ViewModel.TopHighGems.ToString();

        RewardName.text = ViewModel.RewardItemName;
		bindingSet.Bind(TextureRewardGreat).To(vm => vm.RewardGreatTextureName);
		// The placeholder's active flag is bound through Converters.IsNull on
		// ShowRewardGreatTextureHidden rather than set directly.
		bindingSet.Bind(ImageHidden.gameObject).For("active").To(vm => vm.ShowRewardGreatTextureHidden).WithConversion(Converters.IsNull);
		
		ComingContestGrid.Reposition();

		bindingSet.Apply();
	}

	/// <summary>
	/// Fashion is checked before boutique, and any other contest, daily ones included, gets the
	/// makeup icon.
	/// </summary>
	private string GetShopSpriteName(Contest contest)
	{
		if (contest.IsFashionContest)
		{
			return "category_dresses";
		}
		else if (contest.IsBoutiqueContest)
		{
			return "icon_boutique_contest";
		}
		else
		{
			return "icon_makeup_contest";
		}
	}

	private string GetRemainTime(Contest contest)
	{
		return "xxHxxM";
	}

	/// <summary>
	/// Only the exact strings "coin" and "gem" map to sprites. Anything else, such as "Coin" or
	/// null, clears the sprite name.
	/// </summary>
	private void ChangeCurrentSprite(UISprite sprite, string type)
	{
		if (type == CoinSprite)
		{
			sprite.spriteName = CoinSprite;
		}
		else if ( type == GemSprite )
		{
			sprite.spriteName = GemSprite;
		}
		else
		{
			sprite.spriteName = string.Empty;
		}
		
		// Visibility follows the name just set, so an unknown type leaves the sprite hidden.
		sprite.gameObject.SetActive(sprite.spriteName != string.Empty);
	}
}
