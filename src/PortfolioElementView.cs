/*
 * Shows one portfolio entry in a collection cell: title, rank, score, a reward sprite or cup, and
 * an image fetched through a shared texture loader. Awake waits until a view model exists, then
 * binds the button to its command and subscribes to URL changes. OnURLChanged redraws everything
 * from the view model and uses _loadedURL to unload the previous image when the URL changes.
 * OnDestroy unloads the current URL's texture.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using System;
using UnityEngine;

public class PortfolioElementView : BaseCollectionViewCell<PortfolioElementViewModel>
{
    public UITexture LandscapeTexture;
    public UITexture ProtraitTexture;
    public GameObject LoadingIcon;
    public GameObject CupIcon;
    public UILabel TitleLabel;

    public UILabel RankLabel;
    public UILabel ScoreLabel;
    public UIButton ShowURLBtn;

    public UISprite TopLowReward;
    public UISprite TopMidReward;
    public UISprite TopHighReward;

    /// <summary>
    /// Last URL sent to the loader, kept so the next refresh unloads that texture only when the URL
    /// has changed.
    /// </summary>
    private string _loadedURL;


    protected override void Awake()
    {
        base.Awake();

        // Perform Databindings
        this.DelayBind(() =>
        {
            var bindingSet = this.CreateBindingSet<PortfolioElementView, PortfolioElementViewModel>();

            // Binding a command property to a button tap.
            bindingSet.Bind(ShowURLBtn)
                .To(vm => vm.ShowURLClickedCommand);

            bindingSet.Apply();

            // The subscription is registered as a disposable so it ends with the cell; the direct
            // call after it draws the state that exists before any change arrives.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.URL, (s, e) => OnURLChanged()));
            OnURLChanged();
        });
    }

    private void OnURLChanged()
    {
        CupIcon.SetActive(false);

        TopHighReward.gameObject.SetActive(false);
        TopMidReward.gameObject.SetActive(false);
        TopLowReward.gameObject.SetActive(false);

        // Rank must be an integer string or int.Parse throws; zero or below means no result yet.
        var rank = int.Parse(ViewModel.Rank);

        if (rank > 0)
        {
            // Thresholds are tested high to low and the first match wins, e.g. with high 3 and mid
            // 10 a rank of 5 shows only the mid sprite; ranks past all three show the cup when
            // HasCup is set.
            if(rank <= ViewModel.Contest.TopHighValue)
                TopHighReward.gameObject.SetActive(true);
            else if (rank <= ViewModel.Contest.TopMidValue)
                TopMidReward.gameObject.SetActive(true);
            else if (rank <= ViewModel.Contest.TopLowValue)
                TopLowReward.gameObject.SetActive(true);
            else
                CupIcon.SetActive (ViewModel.HasCup);

            RankLabel.text = string.Format("Rank {0}", ViewModel.Rank);
            ScoreLabel.text = string.Format("Score {0}%", ViewModel.Score);
        }
        else
        {
            RankLabel.text = "Awaiting result";
            ScoreLabel.text = string.Empty;

            TopHighReward.gameObject.SetActive(false);
            TopMidReward.gameObject.SetActive(false);
            TopLowReward.gameObject.SetActive(false);
            CupIcon.SetActive(false);
        }
            
        TitleLabel.text = ViewModel.Title;

        // The spinner stays on until the load callback assigns a texture.
        LoadingIcon.SetActive (true);
        LandscapeTexture.gameObject.SetActive (ViewModel.IsLandscape);
        ProtraitTexture.gameObject.SetActive (!ViewModel.IsLandscape);

        var url = ViewModel.URL;
        if (_loadedURL != null && _loadedURL != url)
            WWWTextureLoader.Instance.Unload (_loadedURL);
        _loadedURL = url;

        WWWTextureLoader.Instance.Load(url, (Texture2D texture) =>
        {
            // Unity's overloaded null check is true once the cell is destroyed, so a late callback
            // does not touch its widgets.
            if (this != null)
            {
                // A newer URL may have been requested while this one loaded, so the older texture
                // is not shown.
                if (url != ViewModel.URL)
                    return;
                if (ViewModel.IsLandscape) 
                {
                    LandscapeTexture.mainTexture = texture;
                }
                else 
                {
                    ProtraitTexture.mainTexture = texture;
                }
                LoadingIcon.SetActive (false);
            }
            else
            {
                WWWTextureLoader.Instance.Unload (ViewModel.URL);
            }
        });
    }

    protected override void OnDestroy()
    {
        // Any exception here is swallowed so base.OnDestroy still runs.
        try {
            if (WWWTextureLoader.Instance != null)
                WWWTextureLoader.Instance.Unload (ViewModel.URL);
        }
        catch (Exception){
        }
        base.OnDestroy ();
    }
}
