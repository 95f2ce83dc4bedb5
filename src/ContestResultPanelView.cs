/*
 * Shows the result panel of a finished contest. ViewDidLoad binds the collect button and the
 * reward item image. When contest data exists, it fills in the title, rank, score and reward
 * groups, decodes the submitted and winning entry images into textures, and opens on the user tab.
 * The two tab handlers swap which entry images and tab covers are visible, and rewrite rank, score
 * and the reward tier badge from either the user's contest record or the winner data. Each texture
 * that LoadTexture keeps is recorded so Dispose can destroy it after the image components.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using System.Collections.Generic;
using UnityEngine;

[MvxUnityView("Views/UI/ContestResultPanelView")]
public class ContestResultPanelView : BaseCollectionViewController<ContestResultPanelViewModel>
{
	public GameObject GroupFashionType;
	public GameObject GroupBoutiqueType;

	public UITexture UserSubmitedBoutiqueImage;
	public UITexture WinnerBoutiqueImage;

	public UITexture UserSubmitedFashionImage;
	public UITexture WinnerFashionImage;

	public UILabel UserScoreText;
	public UILabel UserRank;
	public UILabel RewardCoins;
	public GameObject RewardCoinsGroup;
	public UILabel RewardGems;
	public GameObject RewardGemsGroup;
	public UILabel RewardItemName;
	public UITexture RewardItemImage;
	public GameObject RewardItemGroup;

	public UIButton TabWinner;
	public UIButton TabUser;
	public UISprite ImageTabWinnerCover;
	public UISprite ImageTabUserCover;
	public UIButton CollectButton;

	public UISprite HiddenImage;
	public UILabel ContestTitleLabel;

	public UISprite TopLowReward;
	public UISprite TopMidReward;
	public UISprite TopHighReward;

	/// <summary>
	/// Holds the textures that LoadTexture created and assigned. Unity objects made with new are
	/// not freed with the UITexture showing them, so Dispose destroys and clears them here.
	/// </summary>
	private readonly List<Texture2D> _loadedTextures = new List<Texture2D>();

	/// <summary>
	/// The base cleanup runs first. Then the four entry image components are destroyed, including
	/// the tab that was hidden, and then the textures loaded into them.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);

		GameObject.DestroyImmediate(WinnerBoutiqueImage);
		GameObject.DestroyImmediate(WinnerFashionImage);
		GameObject.DestroyImmediate(UserSubmitedBoutiqueImage);
		GameObject.DestroyImmediate(UserSubmitedFashionImage);

		foreach (var loadedTexture in _loadedTextures)
		{
			GameObject.DestroyImmediate(loadedTexture);
		}
		_loadedTextures.Clear();
	}

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		var bindingSet = this.CreateBindingSet<ContestResultPanelView, ContestResultPanelViewModel>();

		bindingSet.Bind(CollectButton)
			.To(vm => vm.CollectRewardCommand);

		bindingSet.Bind(RewardItemImage)
			.To(vm => vm.RewardItemTextureName);

		bindingSet.Apply();

		// Set some data 
		if (ViewModel.ContestData != null)
		{
			// Set title
			ContestTitleLabel.text = string.Format("The result of {0} is released", ViewModel.ContestData.Contest.Title);

			// Set rank and score
			UserRank.text = string.Format("{0}", ViewModel.ContestData.UserContest.Ranking);
			UserScoreText.text = string.Format("{0}%", ViewModel.ContestData.Score);

			// Set default value to reward sharing
			RewardCoins.text = GameController.Instance.ContestService.GetParticipantRewardBasedOnLevel(ViewModel.ContestData.Contest.RewardParticipantValue).ToString();

			// Listen the switch tab button
			UIEventListener.Get(TabWinner.gameObject).onClick += SelectWinnerTab;
			UIEventListener.Get(TabUser.gameObject).onClick += SelectUserTab;

			// Check reward gems is given or not
			if (ViewModel.ContestData.IsGemRewarded == true)
			{
				RewardGemsGroup.SetActive(true);
			}
			else
			{
				RewardGemsGroup.SetActive(false);
			}

			// Check reward coins is given or not
			if (ViewModel.ContestData.IsCoinRewarded == true)
			{
				RewardCoinsGroup.SetActive(true);
			}
			else
			{
				RewardCoinsGroup.SetActive(false);
			}

			// Get result depend on user rank
			var userContest = GameController.Instance.ContestService.GetUserContest(ViewModel.ContestData.Contest.ContestId);
			// Tiers are tested from the top down and the first match wins. With TopHighValue 3,
			// TopMidValue 10 and TopLowValue 50, rank 7 fails the first test and shows TopMidGems,
			// while rank 60 falls through to RewardGoodValue. The rank here comes from the contest
			// service by contest id, whereas the tab handlers read ContestData.UserContest.
			if (userContest.Ranking <= ViewModel.ContestData.Contest.TopHighValue)
			{
				RewardGems.text = ViewModel.ContestData.Contest.TopHighGems.ToString();
			}
			else if (userContest.Ranking <= ViewModel.ContestData.Contest.TopMidValue)
			{
				RewardGems.text = ViewModel.ContestData.Contest.TopMidGems.ToString();
			}
			else if (userContest.Ranking <= ViewModel.ContestData.Contest.TopLowValue)
			{
				RewardGems.text = ViewModel.ContestData.Contest.TopLowGems.ToString();
			}
			else
			{
				RewardGems.text = ViewModel.ContestData.Contest.RewardGoodValue.ToString();
			}

			// Update reward image
			UpdateRewardImage(userContest.Ranking);

			// Check user get item or not
			if (ViewModel.ContestData.IsItemRewarded == true)
            {
				RewardItemGroup.SetActive(true);
				RewardItemName.text = ViewModel.ContestData.Contest.RewardItemName;
				// The placeholder is shown only while the view model has no reward item texture
				// name. It is set once here rather than bound, so a later change to
				// RewardItemTextureName does not toggle it.
				HiddenImage.gameObject.SetActive(ViewModel.RewardItemTextureName == null);
			}
			else
            {
				RewardItemGroup.SetActive(false);
			}

			// Set data for bourtique contest 
			if (ViewModel.ContestData.Contest.IsBoutiqueContest)
			{
				// Only one layout group is active at a time; the tab handlers later toggle the
				// images of both layouts regardless of contest type.
				GroupBoutiqueType.SetActive(true);
				GroupFashionType.SetActive(false);

				LoadTexture(UserSubmitedBoutiqueImage, ViewModel.ContestData.UserSubmittedImageRaw);
				LoadTexture(WinnerBoutiqueImage, ViewModel.ContestData.WinnerImageRaw);
			}
			else if (ViewModel.ContestData.Contest.IsFashionContest || ViewModel.ContestData.Contest.IsMakeupContest || ViewModel.ContestData.Contest.IsDailyContest)
			{
				// Fashion, makeup and daily contests share the fashion layout. A contest of none
				// of the listed kinds leaves both groups untouched and loads no images.
				GroupBoutiqueType.SetActive(false);
				GroupFashionType.SetActive(true);

				LoadTexture(UserSubmitedFashionImage, ViewModel.ContestData.UserSubmittedImageRaw);
				LoadTexture(WinnerFashionImage, ViewModel.ContestData.WinnerImageRaw);
			}

			// Select default tab = USER tab
			SelectUserTab(null);
		}
	}

	/// <summary>
	/// Selects the user tab.
	/// </summary>
	/// <param name="go">Go.</param>
	private void SelectUserTab(GameObject go)
	{
		// On behalf of
		TabWinner.isEnabled = true;
		// The selected tab's button is disabled so only the other tab can be clicked. ViewDidLoad
		// calls this with null, and the argument is not read.
		TabUser.isEnabled = false;

		// Display some panel to user
		UserSubmitedBoutiqueImage.gameObject.SetActive(true);
		UserSubmitedFashionImage.gameObject.SetActive(true);
		WinnerBoutiqueImage.gameObject.SetActive(false);
		WinnerFashionImage.gameObject.SetActive(false);
		ImageTabWinnerCover.gameObject.SetActive(false);
		ImageTabUserCover.gameObject.SetActive(true);

		// Set rank and score
		UserRank.text = string.Format("{0}", ViewModel.ContestData.UserContest.Ranking);
		// Score is shown as a percentage. The tier badge below is recomputed from the same user
		// ranking.
		UserScoreText.text = string.Format("{0}%", ViewModel.ContestData.Score);

		// Update reward image
		UpdateRewardImage(ViewModel.ContestData.UserContest.Ranking);

	}

	/// <summary>
	/// Selects the winner tab.
	/// </summary>
	/// <param name="go">Go.</param>
	private void SelectWinnerTab(GameObject go)
	{
		// On behalf of
		TabWinner.isEnabled = false;
		// Mirrors SelectUserTab with the enabled and visible states reversed.
		TabUser.isEnabled = true;

		// Display some panel to user
		UserSubmitedBoutiqueImage.gameObject.SetActive(false);
		UserSubmitedFashionImage.gameObject.SetActive(false);
		WinnerBoutiqueImage.gameObject.SetActive(true);
		WinnerFashionImage.gameObject.SetActive(true);
		ImageTabWinnerCover.gameObject.SetActive(true);
		ImageTabUserCover.gameObject.SetActive(false);

		// Rank, score and the tier badge switch to the winner's values from WinnerData.
		UserRank.text = string.Format("{0}", ViewModel.ContestData.WinnerData.Rank);
		UserScoreText.text = string.Format("{0}%", ViewModel.ContestData.WinnerData.Score);

		// Update reward image
		UpdateRewardImage(ViewModel.ContestData.WinnerData.Rank);
	}

	/// <summary>
	/// Updates the reward image.
	/// </summary>
	/// <param name="ranking">Ranking.</param>
	private void UpdateRewardImage(int ranking)
    {
		// All three badges are hidden first, so at most one ends up visible, and none when the
		// rank is above TopLowValue.
		TopLowReward.gameObject.SetActive(false);
		TopMidReward.gameObject.SetActive(false);
		TopHighReward.gameObject.SetActive(false);

		// Uses the same top-down thresholds as the gem text in ViewDidLoad; for example, rank 1
		// with TopHighValue 3 shows only the high badge.
		if (ranking <= ViewModel.ContestData.Contest.TopHighValue)
		{
			TopHighReward.gameObject.SetActive(true);
		}
		else if (ranking <= ViewModel.ContestData.Contest.TopMidValue)
		{
			TopMidReward.gameObject.SetActive(true);
		}
		else if (ranking <= ViewModel.ContestData.Contest.TopLowValue)
		{
			TopLowReward.gameObject.SetActive(true);
		}
	}

	private void LoadTexture(UITexture tex, byte[] rawData)
	{
		// The 2x2 RGB24 texture without mipmaps is a starting shell, since LoadImage replaces its
		// size with that of the decoded image.
		Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
		if (rawData != null)
		{
			// The second argument makes the pixel data non-readable after upload. The texture is
			// assigned and tracked whatever LoadImage returns.
			bool isLoaded = (texture.LoadImage(rawData, true));
			tex.mainTexture = texture;
			_loadedTextures.Add(texture);
		}
		else
		{
			// With no raw bytes, the image is cleared and the new texture destroyed at once, so it
			// never enters the tracked list.
			tex.mainTexture = null;
			GameObject.DestroyImmediate(texture);
		}
	}
}
