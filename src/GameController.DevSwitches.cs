/*
 * GameController members the main menu, order, furniture and quest-reward code call: the slot
 * panel the main menu hands over, pop-ups shown through the main menu (buy capacity, unlocked
 * decoration or occasion), the settings the order code reads, the idle timer, and the debug
 * switches of the developer menu.
 */
using System;
using SellaZo.Models.DB;

public partial class GameController
{
    /// <summary>
    /// The main menu's slot panel, set when the main menu is built.
    /// </summary>
    public SlotPanelViewModel SlotPanel { get; set; }

    public void ShowBuyCapacityPopup(int furnitureTypeId, Action cb = null)
    {
        MainMenuViewModel.ShowBuyCapacityPopup(furnitureTypeId, cb);
    }

    public void ShowUnlockDecorPopup(IDecorationElement decoration, Action cb = null)
    {
        MainMenuViewModel.ShowUnlockPopup(decoration.Name,
            decoration.IsObjectDownloaded ? decoration.Thumbnail : null,
            "Can now be placed in your boutique.", false, false, cb);
    }

    public void ShowUnlockOccasionPopup(Occasions occasion, Action cb = null)
    {
        MainMenuViewModel.ShowUnlockPopup(occasion.GetName(), occasion.Thumbnail,
            "New occasion unlocked.", false, false, cb);
    }

    /// <summary>
    /// Whether to tell the player when no furniture is left to sell on; the settings toggle.
    /// </summary>
    public bool NoFurnitureToSellNotify
    {
        get { return UserConfigService.Instance.GetInt(UserConfigKey.NoFurnitureToSellNotify, 1) != 0; }
    }

    /// <summary>
    /// Google sign-in is tried at the start once the player has reached the scene's sign-in prompt level.
    /// </summary>
    public bool CanTryGoogleLogin
    {
        get { return UserDataService.UserData.UserLevel >= GoogleSignInPromptLevel; }
    }

    /// <summary>
    /// After a new version is installed. The services catch up by themselves; nothing of the
    /// controller's own changes between versions.
    /// </summary>
    public void OnUpgrade()
    {
    }

    /// <summary>
    /// Content ships with the app, so there is no bundle of the next level to fetch.
    /// </summary>
    public void DelayedTriggerLevelBundleDownload()
    {
    }

    /// <summary>
    /// One video-ad customer fewer is left for the player.
    /// </summary>
    public void ReduceGlobalVideoAdCustomerCount()
    {
        if (UserDataService.GlobalVideoAdCustomerCount > 0)
        {
            UserDataService.GlobalVideoAdCustomerCount--;
        }
    }

    /// <summary>
    /// Starts the idle time again (RewardedAdsIdleTimeout milliseconds) when the player acts.
    /// </summary>
    public void ResetIdleTimer()
    {
        if (idleTimer == null)
        {
            idleTimer = new System.Timers.Timer(RewardedAdsIdleTimeout);
            idleTimer.AutoReset = false;
            idleTimer.Elapsed += (s, e) => IdleTimerStarted = false;
        }
        idleTimer.Stop();
        idleTimer.Start();
        IdleTimerStarted = true;
    }

    #region Developer switches
    public bool ShowFPSGraph { get; private set; }
    public bool ShowHeaderUI { get; private set; } = true;
    public bool ShowSceneUI { get; private set; } = true;
    public bool ShopperAssistEnabled { get; private set; } = true;
    public bool IconChangeEnabled { get; private set; }
    public int SpecificIconChangeOccasionId { get; private set; }

    public void ToggleFPSGraph() { ShowFPSGraph = !ShowFPSGraph; }

    public void TogglHeaderUI()
    {
        ShowHeaderUI = !ShowHeaderUI;
    }

    public void ToggleSceneUI()
    {
        ShowSceneUI = !ShowSceneUI;
        if (MainMenuViewModel != null)
        {
            MainMenuViewModel.ShowMainMenuBar = ShowSceneUI;
        }
    }

    public void ToggleShopperAssist() { ShopperAssistEnabled = !ShopperAssistEnabled; }

    public void ToggleIconChange() { IconChangeEnabled = !IconChangeEnabled; }

    public void ToggleSpecificIconChange(int occasionId)
    {
        SpecificIconChangeOccasionId = SpecificIconChangeOccasionId == occasionId ? 0 : occasionId;
    }
    #endregion
}
