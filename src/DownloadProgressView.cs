/*
 * Overlays a download progress bar on TargetGO. OnIsDownloadingChanged runs after binding and on
 * each IsDownloading change to show or hide the overlay and to place it above the target's panels.
 * FixedUpdate polls progress, scrolls the texture and runs the finish command at 1.
 */
using UnityEngine;
using System.Diagnostics;

using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

[MvxUnityView("Views/UI/DownloadProgressView")]
public class DownloadProgressView : BaseViewController<DownloadProgressViewModel>
{
	public GameObject TargetGO;
	public GameObject SelfContainer;
	public UISlider Progress;
    public UILabel ProgressText;
    public UITexture StreamingTexture;
    public UIPanel SelfPanel;

    private float StreamingTextureWidth;

    private float _UVx;

	protected override void Awake()
	{
		base.Awake();

        // Records the full width so FixedUpdate can scale the bar from it.
        this.StreamingTextureWidth = this.StreamingTexture.width;

		this.DelayBind(() =>
		{
			var bindingSet = this.CreateBindingSet<DownloadProgressView, DownloadProgressViewModel>();
			bindingSet.Apply();

            this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.IsDownloading, (object s, System.ComponentModel.PropertyChangedEventArgs e) =>
                {
                    this.OnIsDownloadingChanged();
                }));

            this.OnIsDownloadingChanged();
        });
	}

    private void OnIsDownloadingChanged()
    {
        this.StreamingTexture.gameObject.SetActive(false);
        this.SelfContainer.SetActive(this.ViewModel.IsDownloading);
        this.SelfContainer.transform.position = this.TargetGO.transform.position;

        if (this.ViewModel.IsDownloading)
        {
            this.UpdatePanelDepth();
        }
    }

    public void UpdatePanelDepth()
    {
        if (this.TargetGO == null)
        {
            UnityEngine.Debug.LogError("No Target for DownloadProgressView");
            return;
        }

        // Takes the highest parent panel depth, inactive panels included, and adds 2. Depths 5 and
        // 12 give 14, and if no depth is positive the result is 2.
        UIPanel[] panels = this.TargetGO.GetComponentsInParent<UIPanel>(includeInactive: true);
        int highestDepth = 0;
        if (panels != null)
        {
            foreach(var panel in panels)
            {
                if (panel.depth > highestDepth)
                {
                    highestDepth = panel.depth;
                }
            }
        }
        this.SelfPanel.depth = highestDepth + 2;
    }

    public void FixedUpdate()
    {
        if (this.ViewModel.IsDownloading)
        {
            // The UV offset grows by 0.2 each step and wraps to 0 once it reaches 10.
            if (this._UVx >= 10)
                this._UVx = 0;
            this.SelfContainer.transform.position = this.TargetGO.transform.position;
            this.StreamingTexture.uvRect = new Rect(this._UVx += 0.2f, 0, 1, 1);
            // The width uses the previous step's Progress.value, so a width of 200 at 0.5 becomes
            // 100.
            this.StreamingTexture.width = (int)(this.StreamingTextureWidth * this.Progress.value);

            float p = 0;

            if (this.ViewModel.Character.BundleDownloadProgress != null)
            {
                p = this.ViewModel.Character.BundleDownloadProgress.Progress;
            }
            else
            {
                p = this.ViewModel.Character.DownloadProgress;
            }

            this.Progress.value = p;
            // Rounded to two decimals, so 0.4567 shows as "45.67%".
            this.ProgressText.text = string.Format("{0}%", System.Math.Round(p*100, 2).ToString());

            if (p >= 1)
            {
                // Runs on every fixed step where progress is at least 1 and IsDownloading is still
                // true.
                this.ViewModel.FinishDownlaodCommand.Execute(null);
            }
        }
    }
}
