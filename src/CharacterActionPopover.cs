/*
 * Drives a character's world-space action popover from its view model. Once a view model is
 * attached, it binds the popover state, the clean-up command and the assist icon. It then
 * subscribes to view-model changes that toggle normal-mode visuals, play reward and text
 * animations, and refresh label content. Reward requests are split per currency into coin, gem and
 * XP animations, all handed to AnimatedReward. Each subscription is registered with AddDisposable,
 * so its lifetime follows the view's.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using System.ComponentModel;
using UnityEngine;

public class CharacterActionPopover : BaseView<CharacterViewModel>
{
    public UIFollow Follow;
    public AnimatedActionPopover AnimatedActionPopover;
    public AnimatedReward AnimatedReward;

    public GameObject IsNormalMode;
    public GameObject CleanUpButton;
    public UITexture AssistIcon;
    public UISprite VideoAdIcon;
    public UISprite IconBg;
    public UILabel TextLabel;

    public Animator Animator;
    /// <summary>
    /// Animator trigger name fired by ShowTextAnimation.
    /// </summary>
    private const string SHOW_TEXT = "show_text";

    protected override void Awake()
    {
        base.Awake();

        // DelayBind runs this block when the view model is first set, so ViewModel, Parent and
        // Character are not touched during Awake itself.
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<CharacterActionPopover, CharacterViewModel>();

            // Changes to either the parent's CanDoNormalAction or the character's CharacterId
            // rerun the same toggle, so switching characters also refreshes the normal-mode flags.
            AddDisposable(ViewModel.Parent.WeakSubscribe(() => ViewModel.Parent.CanDoNormalAction, ShowHideActionPopover));
            AddDisposable(ViewModel.Character.WeakSubscribe(() => ViewModel.Character.CharacterId, ShowHideActionPopover));

            set.Bind(AnimatedActionPopover).For(x => x.StateCharacter).To(vm => vm.State);
            set.Bind(AnimatedActionPopover.CleanUpButton).To(vm => vm.ActionCommand);
            set.Bind(AssistIcon).To(vm => vm.AssistIconName);
            set.Apply();

            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowRewardRequest, ShowRewardAnimation));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowText, ShowTextAnimation));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.AssistIconName, ShowHideVideoAdRewardSprite));

            // The handlers ignore sender and args, so calling them with nulls applies the current
            // values at once instead of waiting for the first change.
            ShowHideActionPopover(null, null);
            UpdateContent(null, null);
        });
    }

    private void ShowHideVideoAdRewardSprite(object sender, PropertyChangedEventArgs e)
    {
        // The video ad icon is shown only when there is no assist icon name (null or empty), so
        // the two icons act as alternatives.
        if (string.IsNullOrEmpty(ViewModel.AssistIconName))
        {
            VideoAdIcon.gameObject.SetActive(true);
        }
        else
        {
            VideoAdIcon.gameObject.SetActive(false);
        }
    }

    private void ShowHideActionPopover(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel != null && ViewModel.Parent != null && ViewModel.Character != null)
        {
            // IsNormalMode follows CanDoNormalAction, and the character's two flags are always set
            // as opposites: leaving normal mode gives OnNormalLeave true and OnNormalEnterAgain
            // false, and re-entering reverses them.
            IsNormalMode.gameObject.SetActive(ViewModel.Parent.CanDoNormalAction);
        }

        if (!ViewModel.Parent.CanDoNormalAction)
        {
            ViewModel.Character.OnNormalLeave = true;
            ViewModel.Character.OnNormalEnterAgain = false;
        }
        else
        {
            ViewModel.Character.OnNormalLeave = false;
            ViewModel.Character.OnNormalEnterAgain = true;
        }
    }

    private void ShowRewardAnimation(object sender, PropertyChangedEventArgs e)
    {
        // Within each currency a gain wins over a cost. With TotalCoinCost 30 and no gain,
        // ShowCoinsAnimation(-30) runs; with a gain of 10 and a cost of 30, only +10 is shown.
        // Only coins pass IsBonus, gems always get the plain label, and XP has no cost branch.
        UserDataService.Reward reward = ViewModel.ShowRewardRequest;

        if (reward.TotalCoinGain > 0)
        {
            ShowCoinsAnimation(reward.TotalCoinGain, reward.IsBonus);
        }
        else if (reward.TotalCoinCost > 0)
        {
            ShowCoinsAnimation(-reward.TotalCoinCost);
        }

        if (reward.TotalGemGain > 0)
        {
            ShowGemAnimation(reward.TotalGemGain, false, null);
        }
        else if (reward.TotalGemCost > 0)
        {
            ShowGemAnimation(-reward.TotalGemCost, false, null);
        }

        if (reward.TotalXpGain > 0)
            ShowXpAnimation(reward.TotalXpGain);
    }

    /// <summary>
    /// The public overloads turn the bonus flag into the currency label string that AnimatedReward
    /// receives.
    /// </summary>
    public void ShowGemAnimation(int amount, bool isBonus = false, System.Action callback = null)
    {
        ShowGemAnimation(amount, isBonus ? "gems bonus" : "gems", callback);
    }

    public void ShowCoinsAnimation(int amount, bool isBonus = false, System.Action callback = null)
    {
        ShowMoneyAnimation(amount, isBonus ? "cash bonus" : "cash", callback);
    }

    private void ShowMoneyAnimation(int amount, string currency, System.Action callback = null)
    {
        AnimatedReward.ShowMoneyAnimation(amount, currency, callback);
    }

    private void ShowGemAnimation(int amount, string currency, System.Action callback = null)
    {
        AnimatedReward.ShowGemAnimation(amount, currency, callback);
    }

    public void ShowXpAnimation(int amount, System.Action callback = null)
    {
        AnimatedReward.ShowExpAnimation(amount, callback);
    }

    public void ShowTipsAnimation(int amount, System.Action callback = null)
    {
        AnimatedReward.ShowTipsAnimation(amount, callback);
    }

    /// <summary>
    /// ContextMenu adds these entries to the component's inspector menu, so the animations can be
    /// played with fixed amounts without a view model.
    /// </summary>
    [ContextMenu("Test Xp Animation")]
    private void TestXpAnimation()
    {
        ShowXpAnimation(1000);
    }

    [ContextMenu("Test Coins Animation")]
    private void TestCoinsAnimation()
    {
        ShowCoinsAnimation(1000);
    }

    [ContextMenu("Test AI Buy Animations")]
    private void TestAIBuyAnimations()
    {
        ShowCoinsAnimation(1000);
        ShowXpAnimation(1000);
    }

    [ContextMenu("Test Tips Animations")]
    private void TestTipsAnimations()
    {
        ShowCoinsAnimation(50);
        ShowTipsAnimation(25);
    }

    private void ShowTextAnimation(object sender, PropertyChangedEventArgs e)
    {
        Animator.SetTrigger(SHOW_TEXT);
    }

    public void UpdateContent(object sender, PropertyChangedEventArgs e)
    {
        // Only assist icon names containing "Occasions" change the label and background. Any other
        // name leaves the previous text and colour in place. GameController derives both the
        // display name and the colour from the same icon name.
        if (ViewModel.AssistIconName != null && ViewModel.AssistIconName.Contains("Occasions"))
        {
            TextLabel.text = string.Format("Outfit for {0}?",
                GameController.Instance.GetOccasionName(ViewModel.AssistIconName));
            IconBg.color = GameController.Instance.GetOccasionBgColor(ViewModel.AssistIconName);
        }
    }
}
