/*
 * Shows one profile status entry in one of two layouts, chosen by the runtime type of the view
 * model's ProfileStatus: a single-row layout or a multi-row layout built from clones of a
 * template. Awake records the inspector defaults of the info icon and label. After binding, it
 * subscribes weakly to ProfileStatus changes and hooks the button, and each change rebuilds the
 * visible layout through OnProfileStatusChanged. That method raises IsCreated, and the next Update
 * calls the view model's OnCreatedAction once and clears the flag, so the callback runs on a frame
 * after the content has been filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;
using Object = UnityEngine.Object;

public class ProfileStatusElementView : BaseCollectionViewCell<ProfileStatusElementViewModel>
{
    #region Inspector

    public GameObject SimpleStatus;
    public GameObject MultiStatus;
    public UISprite TitleIcon;
    public UILabel TitleLabel;
    public UILabel InformationLabel;
    public UISprite InfoIconObject;
    public UISprite MultiInfoIconObject;

    public UIGrid InfoGrid;

    public UIButton btn;

    public GameObject InfomationTemplete;
    public UILabel MultiTitleLabel;
    public UIGrid MultiInfoGrid;
    #endregion

    /// <summary>
    /// Set at the end of every status refresh and consumed by Update, so each refresh produces one
    /// OnCreatedAction call.
    /// </summary>
    private bool IsCreated;
    /// <summary>
    /// Defaults captured in Awake so a simple status without an override icon can restore sprite,
    /// color and width that an earlier status changed.
    /// </summary>
    private string defaultInfoIconName;
    private Color defaultInfoIconColor;
    private Color defaultInformationColor;
    private int defaultInfoIconWidth;
    private int defaultMultiInfoIconWidth;
    /// <summary>
    /// Rows cloned for the multi-row layout, kept so the next refresh can destroy them before
    /// building new ones.
    /// </summary>
    private readonly List<GameObject> multiRows = new List<GameObject>();
    /// <summary>
    /// Forwards to whichever ProfileStatus is current at click time, not the one present when the
    /// listener was added.
    /// </summary>
    private void OnClick(GameObject go)
    {
        ViewModel.ProfileStatus.OnClick();
    }

    protected override void Awake()
    {
        base.Awake();
        // Must happen before the first refresh, because the refresh overwrites these widgets and
        // reads the captured values back in its else branches.
        defaultInfoIconName = InfoIconObject.spriteName;
        defaultInfoIconColor = InfoIconObject.color;
        defaultInformationColor = InformationLabel.color;
        defaultInfoIconWidth = InfoIconObject.width;
        defaultMultiInfoIconWidth = MultiInfoIconObject.width;
        // The binding set has no bindings; the real update path is the weak subscription and the
        // direct refresh below.
        this.DelayBind(() =>
                       {
                           var set = this.CreateBindingSet<ProfileStatusElementView, ProfileStatusElementViewModel>();
                           set.Apply();

                           AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ProfileStatus, 
                                                                 (s, e) => OnProfileStatusChanged()));

                           UIEventListener.Get(btn.gameObject).onClick += OnClick;
                           OnProfileStatusChanged();
                       });
    }


    private void OnProfileStatusChanged()
    {
        // If ProfileStatus is neither type, both layouts are hidden and neither branch runs, but
        // IsCreated is still set.
        SimpleStatus.SetActive(ViewModel.ProfileStatus is SimpleProfileStatus);
        MultiStatus.SetActive(ViewModel.ProfileStatus is MutliRowProfileStatus);

        if (ViewModel.ProfileStatus is SimpleProfileStatus)
        {
            var ps = (SimpleProfileStatus)ViewModel.ProfileStatus;
            TitleIcon.spriteName = ps.IconName;
            TitleLabel.text = ps.Title;
            InformationLabel.text = ps.Information;
            if (!String.IsNullOrEmpty(ps.OverrideInfoIcon))
            {
                // An override icon dims both the icon and the information text to the same gray.
                var color = new Color(0.4f, 0.4f, 0.4f);
                InfoIconObject.spriteName = ps.OverrideInfoIcon;
                InfoIconObject.color = color;
                InformationLabel.color = color;
            }
            else
            {
                InfoIconObject.spriteName = defaultInfoIconName;
                InfoIconObject.color = defaultInfoIconColor;
                InformationLabel.color = defaultInformationColor;
            }
            // Without a click action the info icon collapses to zero width instead of being
            // hidden, and the grid reposition closes the gap.
            InfoIconObject.width = ps.OnClickAction == null ? 0 : defaultInfoIconWidth;
            InfoGrid.repositionNow = true;
        }
        else if (ViewModel.ProfileStatus is MutliRowProfileStatus)
        {
            var ps = (MutliRowProfileStatus) ViewModel.ProfileStatus;
            MultiTitleLabel.text = ps.Title;
            foreach (var row in multiRows)
            {
                // Destroy takes effect only at the end of the frame, so the row is detached first
                // to keep the grid repositioning below from still seeing it as a child.
                row.transform.SetParent(null);
                Destroy(row);
            }
            multiRows.Clear();
            // One row per dictionary entry in enumeration order; the key itself is not used.
            foreach (var psKey in ps.StatusDic)
            {
                var sps = psKey.Value;
                var info = Instantiate(InfomationTemplete);
                multiRows.Add(info);
                var msb = info.GetComponent<MultiStatusBehaviour>();
                msb.Icon.spriteName = sps.IconName;
                msb.TitleLabel.text = sps.Title;
                msb.InformationLabel.text = sps.Information;
                if (!String.IsNullOrEmpty(sps.OverrideInfoIcon))
                {
                    var color = new Color(0.4f, 0.4f, 0.4f);
                    msb.Info.spriteName = sps.OverrideInfoIcon;
                    msb.Info.color = color;
                    msb.InformationLabel.color = color;
                }
                msb.Info.width = sps.OnClickAction == null ? 0 : msb.Info.width;

                // The lambda captures this iteration's sps, so each row's button calls its own
                // status.
                EventDelegate.Add(msb.Btn.onClick, new EventDelegate.Callback(()=>
                {
                    sps.OnClick();
                }));

                info.transform.SetParent(MultiInfoGrid.transform);
                // SetParent keeps the world transform by default, so local scale is reset to match
                // the grid.
                info.transform.localScale = Vector3.one;
            }
            // Same zero-width collapse as the simple layout, based on the container status's own
            // click action.
            MultiInfoIconObject.width = ps.OnClickAction == null ? 0 : defaultMultiInfoIconWidth;
            MultiInfoGrid.repositionNow = true;
        }
        IsCreated = true;
    }

    void Update()
    {
        // One-shot: the flag is cleared right after the callback so it runs once per refresh.
        if (IsCreated)
        {
            ViewModel.OnCreatedAction();
            IsCreated = false;
        }
    }
}
