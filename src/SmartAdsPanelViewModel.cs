/*
 * Offers a rewarded video whose prize alternates between gems and coins. Init reads the reward
 * sizes from the current level's config, resolves the ad service and picks gems on even counts of
 * rewarded ads shown, raising that count each time. ShowVedioAds plays the video for the matching
 * zone, logs the tap and closes the panel. Background music is muted before playback and restored
 * only if the video fails to start.
 */
using SellaZo.Models.DB;
using SellaZo.Services;
using EvdaFen;
using EvdaFen.Services.Adcolony;
using UnityEngine;
using UnityEngine.UI;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

public class SmartAdsPanelViewModel : BaseViewModel
{
    private IAdColonyService adColonyService;
    private bool _isGemsRewards;
    
	/// <summary>
	/// Defaults, kept when no level config exists for the user's level.
	/// </summary>
	public int RewardGemAmount = 1;
	public int RewardCoinsAmount = 10;
    
	public SmartAdsPanelViewModel(UserDataService userDataService) : base()
	{
		base.UserDataService = userDataService;
	}

    public void Init()
    {
        LevelConfig levelConfig = UserDataService.GetLevelConfig(UserDataService.UserData.UserLevel);
        if (levelConfig != null)
        {
            RewardGemAmount = levelConfig.VideoGemReward;
            RewardCoinsAmount = levelConfig.VideoCashReward;
        }
        // TryResolve leaves adColonyService null if no service is registered, and ShowGemsVedio
        // then does nothing.
        Mvx.TryResolve<IAdColonyService>(out adColonyService);
        string gemsZoneId = EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCGemsZoneId;
        string coinsZoneId = EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCCoinsZoneId;

        // A count of 0 picks gems and becomes 1, so the next Init picks coins. The count rises
        // each time the popup initializes, whether or not a video plays.
        int playCount = UserDataService.UserStatLogger.RewardedAdsShown;
        if ((playCount % 2) == 0)
        {
            _isGemsRewards = true;
            UserDataService.UserStatLogger.RewardedAdsShown += 1;
            Mvx.Resolve<StatisticsService>().LogAdRequestPopup("gem", 0, RewardGemAmount);
        }        
        else
        {
            _isGemsRewards = false;
            UserDataService.UserStatLogger.RewardedAdsShown += 1;
            Mvx.Resolve<StatisticsService>().LogAdRequestPopup("coin", RewardCoinsAmount, 0);
        }
    }

	public bool IsGemsRewards
	{
		get
		{
			return this._isGemsRewards;
		}
	}

	protected override bool DoClose()
	{
		return base.DoClose();
	}

    protected override void Dispose(bool disposing)
    {
        // Every dispose notifies the requester with null.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }

	public ICommand ShowVedioAdsCommand
	{
		get
		{
			return this._showVedioAdsCommand ?? (this._showVedioAdsCommand = new MvxCommand(() => {this.ShowVedioAds();}));
		}
	}

	private ICommand _showVedioAdsCommand;
	
    public void ShowVedioAds()
    {
        if (IsGemsRewards)
        {
            ShowGemsVedio();
            Mvx.Resolve<StatisticsService>().LogAdButtonTap("gem", 0, RewardGemAmount);
        }
        else
        {
            ShowCoinsVedio();
            Mvx.Resolve<StatisticsService>().LogAdButtonTap("coin", RewardCoinsAmount, 0);
        }

        // Closes the panel whether or not a video started.
        DoClose();
    }
    
    private void ShowGemsVedio()
    {
        if (adColonyService != null)
        {
            string vedioZoneId = EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCGemsZoneId;
            if (adColonyService.IsV4VCAvailable(vedioZoneId))
            {
                GameController.Instance.SoundService.MuteBGM();
                // A false result means the video did not start, so the muted music is restored at
                // once.
                bool temp = adColonyService.ShowV4VC(false, vedioZoneId);
                if (!temp)
                {
                    GameController.Instance.SoundService.UnmuteBGM();
                }
            }
            else
            {
                Debug.LogError("Show Gems V4VC fail ");
            }
        }
    }

    private void ShowCoinsVedio()
    {
        // Resolves the service again here instead of using the field set in Init.
        IAdColonyService adColonyService;
        if (Mvx.TryResolve<IAdColonyService>(out adColonyService))
        {
            if (adColonyService != null)
            {
                string vedioZoneId = EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCCoinsZoneId;
                if (adColonyService.IsV4VCAvailable(vedioZoneId))
                {
                    GameController.Instance.SoundService.MuteBGM();
                    bool temp = adColonyService.ShowV4VC(false, vedioZoneId);
                    if (!temp)
                    {
                        GameController.Instance.SoundService.UnmuteBGM();
                    }


                }
                else
                {
                    Debug.LogError("Show Coins V4VC fail ");
                }
            }
        }
    }
}
