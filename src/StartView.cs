/*
 * Runs the start screen: ViewDidLoad hides the splash widgets, picks a splash texture by device
 * memory and queues PostInit on the main thread. PostInit waits for the splash texture, drives a
 * progress bar and status text from the view model until the bundle update finishes, then waits
 * for GameController.Instance.Inited and calls OnStartButtonClick itself. That starts
 * ExecutePostInitCommand, which runs the view model's PostInitCommand a frame later, with each
 * step logged through the view model.
 */
using System.Collections;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using EvdaFen.Net;
using EvdaFen.Threading;
using UnityEngine;

[MvxUnityView("Views/UI/StartView")]
public class StartView : BaseViewController<StartViewModel>
{
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		// Without a view model nothing is bound, no handler is added and no coroutine is queued.
		if (this.ViewModel == null)
		{
			return;
		}
		MvxFluentBindingDescriptionSet<StartView, StartViewModel> mvxFluentBindingDescriptionSet = this.CreateBindingSet<StartView, StartViewModel>();
		mvxFluentBindingDescriptionSet.Apply();
		UIEventListener.Get(this.StartButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnStartButtonClick);
		this.UpdateMessage.gameObject.SetActive(false);
		this.SplashReady.SetActive(false);
		this.StartButton.gameObject.SetActive(false);
		this.Loading.SetActive(false);
		this.LoadingBar.SetActive(false);
		// The bar's designed width is stored as its 100% width before shrinking it to 0; PostInit
		// scales back up from this value.
		this._maxWidth = (float)this.ImageLoadingBar.width;
		this.ImageLoadingBar.width = 0;
		this.LabelLoadingMessage.text = string.Empty;
		this.SettingMessage.text = string.Empty;
		Resources.UnloadUnusedAssets();
		// systemMemorySize is in megabytes, so devices under 2048 MB get the compressed splash
		// texture and others the full one.
		if (SystemInfo.systemMemorySize < 2048)
		{
			this.SplashImage.mainTexture = (Resources.Load("omg_splash_comp") as Texture);
		}
		else
		{
			this.SplashImage.mainTexture = (Resources.Load("omg_splash") as Texture);
		}
		// PostInit goes through the dispatcher's main-thread queue because it updates UI objects
		// every frame.
		UIThreadDispatcher.Instance.EnqueueOnMainThread(this.PostInit());
		if (HttpRequest.CurrentLoadLocation != HttpRequest.LoadLocation.Live)
		{
			this.SettingMessage.text += "ACP/NonLive Server build\n";
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (this.ViewModel == null)
		{
			return;
		}
		// Removes the handler ViewDidLoad added, then drops the splash texture reference so
		// UnloadUnusedAssets can free it.
		UIEventListener.Get(this.StartButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnStartButtonClick);
		this.SplashImage.mainTexture = null;
		Resources.UnloadUnusedAssets();
		base.Dispose(disposing);
	}

	private IEnumerator PostInit()
	{
		// Unity's overloaded equality treats a destroyed object as null, so the coroutine ends if
		// the view was destroyed before it ran.
		if (this == null || base.gameObject == null)
		{
			yield break;
		}
		while (this.SplashImage.mainTexture == null)
		{
			yield return new WaitForEndOfFrame();
		}
		this.LoadingBar.SetActive(true);
		int CurrentSessionNumber = this.ViewModel.TempUserStatLogger.SessionNumber;
		while (!this.ViewModel.FinishBundleUpdate)
		{
			// LoadingProcess is a percentage: at 50 with _maxWidth 400 the width becomes (int)(50
			// * 400 * 0.01) = 200.
			this.ImageLoadingBar.width = (int)(this.ViewModel.LoadingProcess * this._maxWidth * 0.01f);
			// Once per second the dot count grows by one and wraps from 10 back to 0, so the
			// suffix cycles through 0 to 9 dots; the same tick logs the time.
			if (Time.time - this._lastUpdate > 1f)
			{
				this._lastUpdate = Time.time;
				this._dotCount++;
				if (this._dotCount == 10)
				{
					this._dotCount = 0;
				}
				this._dotStr = new string('.', this._dotCount);
				if (this.ViewModel != null)
				{
					this.ViewModel.LogState("Update:" + this._lastUpdate);
				}
			}
			this.UpdateMessage.text = this.ViewModel.UpdateMessage;
			this.UpdateMessage.gameObject.SetActive(GameController.Instance.ShowUpdateMessage);
			// The label reads as state, a space, the percentage and "%", then optional download
			// stats in parentheses and the current dots.
			this.LabelLoadingMessage.text = string.Concat(new object[]
			{
				this.ViewModel.BundleState,
				" ",
				this.ViewModel.LoadingProcess,
				"%"
			});
			if (!string.IsNullOrEmpty(this.ViewModel.DownloadFilesStats))
			{
				UILabel labelLoadingMessage = this.LabelLoadingMessage;
				labelLoadingMessage.text = labelLoadingMessage.text + "(" + this.ViewModel.DownloadFilesStats + ")";
			}
			this.LabelLoadingMessage.text += this._dotStr;
			yield return new WaitForEndOfFrame();
		}
		if (this.ViewModel != null)
		{
			this.ViewModel.LogState("Show Loading");
		}
		this.LoadingBar.SetActive(false);
		this.Loading.SetActive(true);
		// After the bundle update the loading indicator stays up until the game controller reports
		// it is initialised, then one more frame passes.
		while (!GameController.Instance.Inited)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		if (this.ViewModel != null)
		{
			this.ViewModel.LogState("StartButton Click");
		}
		// Passing null starts the game without a click; StartButton was hidden in ViewDidLoad.
		this.OnStartButtonClick(null);
		yield break;
	}

	private void OnStartButtonClick(GameObject go)
	{
		this.SplashReady.SetActive(false);
		if (this.ViewModel != null)
		{
			this.ViewModel.LogState("Start Coroutine ExecutePostInit");
		}
		this.StartCoroutine(this.ExecutePostInitCommand());
	}

	private IEnumerator ExecutePostInitCommand()
	{
		// Waits one frame after SplashReady is hidden before the command runs.
		yield return new WaitForEndOfFrame();
		if (this.ViewModel != null)
		{
			this.ViewModel.LogState("Calling PostInit");
		}
		this.ViewModel.PostInitCommand.Execute(null);
		if (this.ViewModel != null)
		{
			this.ViewModel.LogState("PostInit Executed");
		}
		yield break;
	}

	private void OnApplicationQuit()
	{
		// Closes the view model's logger when the application exits.
		if (this.ViewModel != null)
		{
			this.ViewModel.CloseLogger();
		}
	}

	public UITexture SplashImage;

	public GameObject SplashReady;

	public UIButton StartButton;

	public GameObject Loading;

	public GameObject LoadingBar;

	public UISprite ImageLoadingBar;

	public UILabel LabelLoadingMessage;

	public UILabel SettingMessage;

	public UILabel UpdateMessage;

	/// <summary>
	/// Full bar width captured in ViewDidLoad, used as the 100% width.
	/// </summary>
	private float _maxWidth;

	/// <summary>
	/// _lastUpdate, _dotCount and _dotStr hold PostInit's once-per-second dot animation state.
	/// </summary>
	private float _lastUpdate;

	private int _dotCount;

	private string _dotStr = string.Empty;
}
