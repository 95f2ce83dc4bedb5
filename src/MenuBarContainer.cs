/*
 * The main menu's bar: the top-right bar with the currency and XP blocks and the side buttons
 * (order, decorate, map, contest, dress-up, profile, settings, quests, ads offer, special deal), and
 * the boost toggle with its tips and sell-faster buttons, which open the boost panel.
 * RefreshUI lays the top-right bar out again.
 */
using UnityEngine;

public class MenuBarContainer : MonoBehaviour
{
    public GameObject TopRightMenuBar;

    public AnimatedCoinContainer CoinConainer;
    public AnimatedGemContainer GemConainer;
    public AnimatedXPContainer XPContainer;

    public OrderButtonContainer OrderButtonContainer;
    public MapButtonContainer MapButtonContainer;
    public MapButtonContainer ContestButtonContainer;
    public AnimatedQuestButton AnimatedQuestButton;

    public UIButton DecorateButton;
    public UIButton ContestButton;
    public UIButton DressupButton;
    public UIButton ProfileButton;
    public UIButton SettingsButton;

    public UIButton AdsOfferButton;
    public UITexture AdsOfferIcon;
    public UISprite AdsOfferBtnBackground;
    public UILabel AdsOfferTimerLabel;

    public SpecialDealIndicatorView SpecialDealIndicatorView;

    public UIToggle BoostToggle;
    public UIButton TipsBoostButton;
    public UIButton SoldOutBoostButton;

    public void RefreshUI()
    {
        if (TopRightMenuBar == null)
            return;
        var grid = TopRightMenuBar.GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();
    }
}
