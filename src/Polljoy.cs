/*
 * Runs a remote poll feature end to end from static state: it registers a session, requests polls,
 * downloads their images one by one, builds an NGUI poll view from a prefab, sends the player's
 * answers, and shows reward or thank-you messages before moving on to the next poll or closing.
 * Network work goes through task components on a shared app-manager GameObject, and listener
 * classes receive their results asynchronously. Those listeners fill the shared fields (_app,
 * _sessionId, _pjPoll, the sounds), and the UI methods later read them. The order is startSession,
 * then getPoll (which starts a session itself if needed), then the image queue, then PollIsReady
 * and showPoll, then performNextAcion after each answer, and last WaitForNextAction, which moves
 * to the next poll or tears the view down. Flags such as isGetPollCallInProcess,
 * isSessionCallRunning and isPollInView stop overlapping requests and a second view.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Every member is static, so all poll, session and UI state is shared across the process and no
/// instance of this component is needed to call into it.
/// </summary>
public class Polljoy : MonoBehaviour
{
    /// <summary>
    /// Version string of this client code; nothing in this class reads it.
    /// </summary>
    internal static string _SDKVersion = "2.2.2.1";
    
    /// <summary>
    /// Callback receiver for poll events. It is replaced by each getPoll call and is null-checked
    /// before every call in this class, so a null delegate only silences notifications.
    /// </summary>
    internal static PolljoyDelegate _delegate;
	
    internal static bool _isRegisteringSession = false;

    /// <summary>
    /// When true, the image-queue code calls showPoll as soon as the last image finishes. The
    /// no-argument getPoll sets it; the other overloads leave it unchanged.
    /// </summary>
    public static bool _needsAutoShow = false;

    /// <summary>
    /// Gates whether LoadTextures queues the landscape border image.
    /// </summary>
    internal static bool _loadBorderImage = true;

    /// <summary>
    /// Gates whether LoadTextures queues the landscape button image.
    /// </summary>
    internal static bool _loadButtonImage = true;

    /// <summary>
    /// Can only become one of the four density names through ImageRes or setImageRes; anything else
    /// is replaced with "xhdpi".
    /// </summary>
    public static string _imageRes = "xhdpi";

    /// <summary>
    /// Set true by PollWillShow and false by PollDismiss; while true, getPoll and showPoll return
    /// at once.
    /// </summary>
    public static bool isPollInView = false;
    
    /// <summary>
    /// When false, most image-or-colour choices take the colour or sprite branch even if the
    /// texture is cached. SetImagePollContents does not check it.
    /// </summary>
    public static bool IsEnableTextures = true;
	
	// flag to send request to dev server
	internal static bool _isSandboxMode = false;
	
	/// <summary>
	/// Saved by startSession; getPoll uses it to start a session by itself when no session id
	/// exists yet.
	/// </summary>
	internal static string _appId;
    
    internal static string _userId;
	
	/// <summary>
	/// Null until a session response succeeds. startSession clears it, and getPoll takes the "start
	/// or wait for a session" path while it is null.
	/// </summary>
	internal static string _sessionId;
	
	/// <summary>
	/// Either the id passed to startSession or, for null or empty input, the one from
	/// PolljoyCore.getDeviceId().
	/// </summary>
	internal static string _deviceId;
	
	internal static string _deviceModel;
	
	internal static string _devicePlatform;
	
	internal static string _deviceOS;
	
	internal static PJApp _app;
	
	internal static PolljoyPolls _currentPoll;
	
	internal static string _appVersion;
	
	internal static int _level;
	
	/// <summary>
	/// Session counter from PolljoyCore; startSession chooses between a new and the current
	/// counter.
	/// </summary>
	internal static int _session;
	
	internal static int _timeSinceInstall;

	internal static string _userType;

    /// <summary>
    /// Tags from the last getPoll that had no session, saved so schedulePollRequest can replay that
    /// request.
    /// </summary>
    internal static string _tags;
	
	//------------------------------------------------
	// these are the values need to be stored upon app put in sleep

	internal static PolljoyPolls _pjPoll;
	internal static bool _autoShow;

	/// <summary>
	/// Reward sound, filled by PJCustomSoundListener after download; it is null when the app has
	/// none or the download failed.
	/// </summary>
	public static AudioClip customSound = null;

    public static AudioSource customSoundSource = null;
	
	/// <summary>
	/// Tap sound for buttons, filled by PJCustomTapSoundListener; UIPlaySound components are given
	/// this clip and fall back to no clip when it is null.
	/// </summary>
	public static AudioClip customTapSound = null;

	public static AudioSource customTapSoundSource = null;
	
	/// <summary>
	/// Seconds WaitForNextAction keeps an inline reward or thank-you message on screen before
	/// continuing; 1.5 unless setMessageShowDuration changes it.
	/// </summary>
	internal static float _messageShowDuration = 1.5f;
	
	/// <summary>
	/// Popup fills the dedicated reward view. Any other style builds a temporary message over the
	/// answered button. ChainPolls also opens the chosen choice's URL.
	/// </summary>
	internal static PJRewardThankyouMessageStyle _rewardThankyouMessageStyle = PJRewardThankyouMessageStyle.PJRewardThankyouMessageStyleMessage;

	// async content provider
	private static bool isSessionCallRunning = false;
	
	/// <summary>
	/// Lock so only one poll request runs at a time. It is cleared on failure, in PollIsReady, in
	/// showPoll and by startSession.
	/// </summary>
	private static bool isGetPollCallInProcess = false;
	
	// UI helper params
	private static bool isPortraitMode = false;
	
	//flag to switch between pollview states
	public static bool isThankYouScreen = false;
	
	/// <summary>
	/// Together with isThankYouScreen, tells setPollContents which screen to rebuild and tells
	/// WaitForNextAction whether to dismiss or advance.
	/// </summary>
	public static bool isRewardScreen = false;
	
	/// <summary>
	/// Widgets are shown and hidden by setting their localScale to one of these vectors rather than
	/// by deactivating them, so they stay findable with GameObject.Find.
	/// </summary>
	private static Vector3 scaleVisible = new Vector3(1,1,1);
	
	private static Vector3 scaleCloseColorVisible = new Vector3(24,24,1);
	
	private static Vector3 scaleCloseTextureVisible = new Vector3(20,20,1);
	
	private static Vector3 scaleInvisible = new Vector3(0,0,0);
	
	/// <summary>
	/// Root of the instantiated poll prefab. While it is non-null, showPoll will not build another;
	/// WaitForNextAction destroys it and sets it back to null.
	/// </summary>
	public static GameObject polljoyUI = null;
	
	/// <summary>
	/// Widget the player last tapped, stored by performNextAcion; the inline reward and thank-you
	/// messages are placed at its position.
	/// </summary>
	private static GameObject answeredButton;

	public static GameObject otherPollView;
	
	/// <summary>
	/// A non-null value means a session request has started and its listener has not yet finished;
	/// getPoll uses this to decide to wait instead of starting another.
	/// </summary>
	internal static PJStartSessionTask _startSessionTask = null;
	
	/// <summary>
	/// Each task field holds a component looked up on the app-manager object at the time of the
	/// call; the object is created by CheckAndInstansiatAppManager.
	/// </summary>
	internal static PJGetPollAsyncTask _getPollTask = null;
	
	internal static PJPollResponseTask _responsePollAsyncTask = null;
	
	internal static PJDownloadAudioClipAsyncTask _downloadAudioClipAsyncTask = null;
	
	internal static PJDownloadTapSoundAsyncTask _downloadTapSoundAsyncTask = null;

    //TAG for logging.
    public const string TAG = "Polljoy";
	
	// image loader
	public static WebTextureCache textureLoader;

	/// <summary>
	/// Listener passed to the texture cache for the current download; a fresh one is created for
	/// each image in the queue.
	/// </summary>
	private static PJImageLoaderListener imageLoader;
	
	/// <summary>
	/// Queue of image URLs downloaded strictly one at a time. Index 0 is the one in flight, and
	/// listeners remove it by its URL before starting the next.
	/// </summary>
	static List<string> pollImagesToLoad = new List<string>(); 
	
	static List<string> pollImagesToLoadLater = new List<string>(); 
	
	/// <summary>
	/// Keys made of a poll-type letter and orientation letter, such as "M-L" or "I-P". A key is
	/// added after the first render of that combination, and setPollWindowBgAndBorder widens the
	/// border only when the key is absent. Nothing in this class clears the list, so each
	/// combination widens once per run.
	/// </summary>
	static List<string> hasAddBorderWidth = new List<string>(); 
	
	// PJ SDK name.
	public const string PJ_SDK_NAME = "Polljoy";
	
	public const string PJ_API_SANDBOX_endpoint = "https://apisandbox.polljoy.com/2.2/poll/";
	
	public const string PJ_API_endpoint = "https://api.polljoy.com/2.2/poll/";

    /// <summary>
    /// Picks the sandbox or live endpoint from _isSandboxMode at the moment of each read, so
    /// setSandboxMode only affects requests built afterwards.
    /// </summary>
    public static string APIEndpoint
    {
        get
        {
			if(_isSandboxMode == true)
				return PJ_API_SANDBOX_endpoint;
			else
				return PJ_API_endpoint;
        }
    }

    /// <summary>
    /// showPoll overwrites this from Screen.orientation whenever a view is built, so a value set
    /// from outside only lasts until then.
    /// </summary>
    public static bool IsPortraitMode
    {
        get
        {
            return isPortraitMode;
        }
        set
        {
            isPortraitMode = value;
        }
    }

    public static bool AutoShowPoll
    {
        get
        {
            return _needsAutoShow;
        }
        set
        {
            _needsAutoShow = value;
        }
    }

    public static bool LoadBorderImage
    {
        get
        {
            return _loadBorderImage;
        }
        set
        {
            _loadBorderImage = value;
        }
    }
    public static bool LoadButtonImage
    {
        get
        {
            return _loadButtonImage;
        }
        set
        {
            _loadButtonImage = value;
        }
    }
    /// <summary>
    /// Matching is exact and case-sensitive. "hdpi" is kept, while "HDPI", "hdpi " or null all
    /// become "xhdpi" without any signal.
    /// </summary>
    public static string ImageRes
    {
        get
        {
            return _imageRes;
        }
        set
        {
            if (value == "xhdpi" || value == "hdpi"
                || value == "mdpi" || value == "ldpi")
            {
                _imageRes = value;
            }
            else
            {
                _imageRes = "xhdpi";
            }
        }
    }

	/// <summary>
	/// Same rule as the ImageRes setter, but returns false when the value was rejected and replaced
	/// with "xhdpi".
	/// </summary>
	public static bool setImageRes(string value)
    {
        if (value == "xhdpi" || value == "hdpi"
                || value == "mdpi" || value == "ldpi")
            {
                _imageRes = value;
                return true;
            }
            else
            {
                _imageRes = "xhdpi";
				return false;
            }
    }

    public static void setSandboxMode(bool setting)
	{
		_isSandboxMode = setting;
	}

    /// <summary>
    /// The value is not checked; it is passed straight to WaitForSeconds, so zero or a negative
    /// number makes the message vanish on the next frame.
    /// </summary>
    public static void setMessageShowDuration(float setting)
    {
        _messageShowDuration = setting;
    }
    
    public static void setRewardThankyouMessageStyle(PJRewardThankyouMessageStyle setting)
	{
		_rewardThankyouMessageStyle = setting;
	}

	public static PJRewardThankyouMessageStyle getRewardThankyouMessageStyle()
	{
		return _rewardThankyouMessageStyle;
	}
	
	/// <summary>
	/// Public overloads always ask for a new session counter (newSession true); only getPoll's
	/// automatic start reuses the current one.
	/// </summary>
	public static void startSession( string appId)
	{
		Polljoy.startSession(appId, null, true);
    }
	
	public static void startSession( string appId, string deviceId)
	{
		Polljoy.startSession(appId, deviceId, true);
	}
	
	/// <summary>
	/// Fills the device and app fields and fires the session request. The request is ignored when
	/// appId is null or another session call is running, and is not queued. The response is handled
	/// by PJAsyncTaskListenerAnonymousInnerClassHelper, which sets _app and _sessionId.
	/// </summary>
	private static void startSession( string appId, string deviceId, bool newSession)
	{
		
		// Runs before the guard, so the app-manager object exists even when this call is rejected.
		CheckAndInstansiatAppManager();
		
		if ( appId == null || isSessionCallRunning == true)
		{
			return;
		}
        //clearing old session , so we dont load it 
		isGetPollCallInProcess =false;
        isSessionCallRunning = true;
        // Clearing the id makes getPoll treat the session as unregistered until the new response
        // arrives.
        _sessionId = null;

        // An empty string is treated like null, so the stored device id is used in both cases.
        if ( deviceId != null && (deviceId.Equals(string.Empty) == false) )
        {
            _deviceId = deviceId;
        }
        else
        {
            _deviceId = PolljoyCore.getDeviceId();
        }
		
		_deviceModel = PolljoyCore.DeviceModel;
		
		_devicePlatform = PolljoyCore.GetDevicePlatForm();
		
		_deviceOS = PolljoyCore.GetOSVersion();
		
		_appId = appId;
		
		_appVersion = PolljoyCore.AppVersion;
		
		_level = 0;
		
		// if we want new session uppon calling start session than start new session else use current
		_session = (newSession == true )? PolljoyCore.getNewSession() : PolljoyCore.getCurrentSession();
			
		// Age since install comes from PolljoyCore; getPoll may later replace it with the caller's
		// value.
		_timeSinceInstall = PolljoyCore.getTimeSinceInstall();
		
        // Create and start the sessioncall.
        _startSessionTask = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER).GetComponent<PJStartSessionTask>();

        // All fields are set before executeCall, which is what sends them; the listener must be
        // set too, or the result is not handled here.
        _startSessionTask.appId = _appId;
        _startSessionTask.deviceId = _deviceId;
        _startSessionTask.deviceModel = _deviceModel;
        // The platform and OS version are joined with one space, for example "Android" and "4.4"
        // give "Android 4.4".
        _startSessionTask.osVersion = _devicePlatform + " " + _deviceOS;
		_startSessionTask.taskListener = new PJAsyncTaskListenerAnonymousInnerClassHelper();
		_startSessionTask.executeCall();
	}

	//helper method to check for appmanage and instantiate 
	public static void CheckAndInstansiatAppManager()
	{
		// Only the object's name is checked. When it is missing, a single object is created
		// holding all five task components, and later calls reuse it.
		GameObject appManager = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER);
		
		if(appManager == null)
		{
			//create GameObject
			GameObject appGameObject = new GameObject(PolljoyConstants.POLLJOY_APP_MANAGER);
			// add its components
			appGameObject.AddComponent<PJStartSessionTask>();
			appGameObject.AddComponent<PJGetPollAsyncTask>();
			appGameObject.AddComponent<PJPollResponseTask>();
			appGameObject.AddComponent<PJDownloadAudioClipAsyncTask>();
			appGameObject.AddComponent<PJDownloadTapSoundAsyncTask>();
		}
	}
	
	
	/// <summary>
	/// Replays getPoll with the values that the last session-less getPoll stored in the static
	/// fields, including its delegate and tags.
	/// </summary>
	public static void schedulePollRequest()
	{
		 PJDebug.Log(MethodBase.GetCurrentMethod() + ": calling scheduled Poll Request", null);
        getPoll( _appVersion, _level, _session, _timeSinceInstall, _userType, _tags, _delegate);
	}
	
	/// <summary>
	/// The only entry point that turns on auto-show, so the poll appears as soon as its images are
	/// ready; no delegate is attached.
	/// </summary>
	public static void getPoll()
	{
        _needsAutoShow = true;
        getPoll(null);
	}

    /// <summary>
    /// Uses defaults: the current app version, level 0, the current session counter, the install
    /// age, and the non-paying user type.
    /// </summary>
    public static void getPoll(PolljoyDelegate pdelegate)
    {
        getPoll(PolljoyCore.AppVersion, 0, PolljoyCore.getCurrentSession(),
                PolljoyCore.getTimeSinceInstall(), PJUserType.PJNonPayUser, pdelegate);
    }

	public static void getPoll( string appVersion, int level, int session, int timeSinceInstall, string userType, PolljoyDelegate pDelegate)
	{
		getPoll(appVersion, level, session, timeSinceInstall, userType, null, pDelegate);
	}

    /// <summary>
    /// Main poll request. It stores the parameters, prepares the get-poll task, and then either
    /// fires it at once (a session exists), waits for a running session call, starts a session
    /// itself, or reports no poll when no app id was ever given.
    /// </summary>
    public static void getPoll( string appVersion, int level, int session, int timeSinceInstall, string userType, string tags, PolljoyDelegate pdelegate)
    {

        //Make sure only one running in one time
        if ( isGetPollCallInProcess == true )
        {
            // A second request while one is running is dropped rather than queued, and the caller
            // gets no delegate callback for it.
            PJDebug.Log(MethodBase.GetCurrentMethod() + ": getPoll In Progress", null);
            return;
        }

        // No new poll is fetched while one is on screen; isPollInView is cleared only by
        // PollDismiss.
        if ( isPollInView == true )
        {
             PJDebug.Log(MethodBase.GetCurrentMethod() + ": Poll is showing", null);
            return;
        }
		
		CheckAndInstansiatAppManager();
		
		// A null version falls back to the current app version from PolljoyCore.
		if ( appVersion == null )
			appVersion = PolljoyCore.AppVersion;


        // The lock is taken before the task is set up; every branch below either hands it to the
        // task or releases it.
        isGetPollCallInProcess = true;
        _level = level;
		
        _session = session;
		
        _timeSinceInstall = timeSinceInstall;

        // Create and start the polling call.
		
        _getPollTask = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER).GetComponent<PJGetPollAsyncTask>();

        // The task receives the current _sessionId, which may still be null here; the session
        // branch below then waits or starts a session before the call goes out.
        _getPollTask.SetContents(_sessionId, _deviceId, _deviceModel, _devicePlatform, _deviceOS, appVersion, level, session, timeSinceInstall, userType, tags);
	
		// Results go to PJAsyncTaskListenerPollListener, which parses polls and starts the image
		// queue.
		_getPollTask.taskListener = new PJAsyncTaskListenerPollListener();

        // Session Id is not created yet, trigger sessionCall
        if (_sessionId == null)
        {
			// Save the parameters for retry
            _appVersion = appVersion;
            // Saved so schedulePollRequest can repeat the same request once the session exists.
            _level = level;
            _session = session;
            _timeSinceInstall = timeSinceInstall;
            _userType = userType;
            _delegate = pdelegate;
            _tags = tags;
            
            
            // A session call is already running, so the lock is released and the task is told to
            // wait for registration instead of starting a second session.
            if ( _startSessionTask != null)
            {
            	PJDebug.Log(MethodBase.GetCurrentMethod() + ":  startSession in progress: appId: " + _appId + " devieId: " + _deviceId, null);
                isGetPollCallInProcess = false;
                _getPollTask.WaitForSessionRegistration();
            }
            else if ( _appId != null && _appId.Length > 0)
            {
				// start sesion before call poll
				PJDebug.Log(MethodBase.GetCurrentMethod() + ":  autocall startSession: appId: " + _appId + " devieId: " + _deviceId, null);
                // Starts a session with newSession false so the current session counter is kept;
                // note that startSession also resets _level to 0 and clears
                // isGetPollCallInProcess.
                startSession(_appId, _deviceId, false);
                isGetPollCallInProcess = false;
                _getPollTask.WaitForSessionRegistration();
            }
            else
            {
            	// With no app id there is no way to get a session, so the caller is told there is
            	// no poll and the lock is released.
            	if ( _delegate != null)
            		_delegate.PJPollNotAvailable( PJResponseStatus.PJNoPollFound);

            	isGetPollCallInProcess = false;        		
            }
            return;
        }

        // Stored only on the path where a session already exists; the other paths stored it above.
        _delegate = pdelegate;

        if (appVersion == null)
            appVersion = _appVersion;

        if (level <= 0)
            level = _level;

        if (timeSinceInstall <= 0)
            timeSinceInstall = _timeSinceInstall;

        if (session <= 0)
            session = _session;

        // Sends the request; its listener either reports failure through the delegate or starts
        // LoadTextures.
        _getPollTask.executeCall();
    }

    public static void responsePoll(PJPoll poll, string response)
    {
        responsePoll(poll, response, null);
    }

    /// <summary>
    /// Records the answer on the poll and sends it with the current session and device ids.
    /// PJPollResponseListener calls PJPollDidResponded on _delegate, not on pDelegate.
    /// </summary>
    public static void responsePoll(PJPoll poll, string pollResponse, PolljoyDelegate pDelegate)
    {
        poll.Response = pollResponse;

		CheckAndInstansiatAppManager();
		
        _responsePollAsyncTask = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER).GetComponent<PJPollResponseTask>();
		
        _responsePollAsyncTask.SetContents(_sessionId, _deviceId, poll.PollToken, pollResponse);
        _responsePollAsyncTask.taskListener = new PJPollResponseListener(poll);
		
		_responsePollAsyncTask.executeCall();
    }

    // Copy of images
    public static void LoadTextures()
    {
        // The queue is rebuilt from scratch for each fetched poll set; this needs _app from the
        // session response and _pjPoll from the poll response.
        pollImagesToLoad.Clear();

        // An empty URL means the app has no such image, so nothing is queued for it.
        if (!_app.CloseButtonImageUrl.Equals(string.Empty))
        {
            pollImagesToLoad.Add(_app.CloseButtonImageUrl);
        }

        // Loading Button Landscape
        //
        if (_loadButtonImage && !GetButtonLandUrl().Equals(string.Empty))
        {
            // Only the landscape button image is queued here; GetButtonLandUrl returns a fixed
            // address.
            pollImagesToLoad.Add(GetButtonLandUrl());
        }
        // Loading Border Landscape - check for black list first
        //
        if (_loadBorderImage && _delegate != null && !_delegate.PJShowCustomBackground(false) && !GetBorderLandUrl().Equals(string.Empty))
        {
            // The border is queued only when a delegate exists and PJShowCustomBackground(false)
            // returns false, so without a delegate no border image is downloaded.
            pollImagesToLoad.Add(GetBorderLandUrl());
        }

        // Top-level polls are walked here; LoadPollTextures recurses into their child polls.
        for (int i = 0; i < _pjPoll.Polls.Count; i++)
        {
            PJPoll poll = _pjPoll.Polls[i].PollRequest;
            LoadPollTextures(poll);
        }

        // Only the first download starts here; PJImageLoaderListener pops each finished URL and
        // starts the next, ending in PollIsReady.
        if (pollImagesToLoad.Count > 0)
        {
            try
            {
                // Exceptions here are swallowed, which leaves the queue unfinished, so PollIsReady
                // and showPoll are not reached on this path.
                textureLoader = WebTextureCache.InstantiateGlobal("WebTextureCache");
                imageLoader = new PJImageLoaderListener();

                textureLoader.downLoadImage(pollImagesToLoad[0], imageLoader);
            }
            catch (Exception e)
            {

            }
        }
        else
        {
            // Nothing to download, so the poll set is reported ready at once and shown if
            // auto-show is on.
            PollIsReady();

            if (_needsAutoShow)
            {
                showPoll();
            }
        }

    }
    /// <summary>
    /// Queues every image one poll may need: its own image or the app default, its reward image or
    /// the app reward image, each choice image for image polls, and then the same for each child
    /// poll. The same URL can be queued more than once, for example a default image shared by two
    /// polls; each copy is requested again when it reaches the head of the queue.
    /// </summary>
    public static void LoadPollTextures(PJPoll poll)
    {

        if (!poll.PollImageUrl.Equals(string.Empty))
        {
            pollImagesToLoad.Add(poll.PollImageUrl);
        }
        else if (!poll.App.DefaultImageUrl.Equals(string.Empty))
        {
            pollImagesToLoad.Add(poll.App.DefaultImageUrl);
        }

        if (!poll.PollRewardImageUrl.Equals(string.Empty))
        {
            pollImagesToLoad.Add(poll.PollRewardImageUrl);
        }
        else if (!poll.App.RewardImageUrl.Equals(string.Empty))
        {
            pollImagesToLoad.Add(poll.App.RewardImageUrl);
        }

        if (poll.Type == PolljoyConstants.IS_IMAGE_POLL)
        {
            foreach (KeyValuePair<string, string> keyVal in poll.ChoiceImageUrl)
            {
                pollImagesToLoad.Add(keyVal.Value);
            }
        }

        if (poll.ChildPolls != null)
        {
            Dictionary<string, object> childPolls = poll.ChildPolls;
            foreach (string key in childPolls.Keys)
            {
                // Child poll values are cast with "as", so an entry that is not a Poll becomes
                // null.
                Poll childPoll = childPolls[key] as Poll;
                LoadPollTextures(childPoll.PollRequest);
            }
        }
    }

    /// <summary>
    /// Chooses the portrait button image for the screen ratio; any ratio other than 3:2 or 4:3 uses
    /// the 16:9 image.
    /// </summary>
    public static string GetButtonPortraitUrl()
    {
        if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_16_BY_9)
        {
            return _app.ButtonImageUrl_16x9_P;
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_3_BY_2)
        {
            return _app.ButtonImageUrl_3x2_P;
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_4_BY_3)
        {
            return _app.ButtonImageUrl_4x3_P;
        }
        return _app.ButtonImageUrl_16x9_P;
    }

    /// <summary>
    /// Returns one fixed address whatever the screen ratio or app settings.
    /// </summary>
    public static string GetButtonLandUrl()
    {
        return "http://bundles.evdafen.example/omg/polljoy_image/button_2.jpg";
    }

    /// <summary>
    /// Same ratio rule as GetButtonPortraitUrl, applied to the app's portrait border images.
    /// </summary>
    public static string GetBorderPortraitUrl()
    {
        if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_16_BY_9)
        {
            return _app.BorderImageUrl_16x9_P;
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_3_BY_2)
        {
            return _app.BorderImageUrl_3x2_P;
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_4_BY_3)
        {
            return _app.BorderImageUrl_4x3_P;
        }
        return _app.BorderImageUrl_16x9_P;
    }

    /// <summary>
    /// Returns a fixed address for each ratio, ignoring the app's border settings; unknown ratios
    /// get the 16:9 one.
    /// </summary>
    public static string GetBorderLandUrl()
    {
        if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_16_BY_9)
        {
            return "http://bundles.evdafen.example/omg/polljoy_image/polljoy_bg_16_9.png";
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_3_BY_2)
        {
            return "http://bundles.evdafen.example/omg/polljoy_image/polljoy_bg_3_2.png";
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_4_BY_3)
        {
            return "http://bundles.evdafen.example/omg/polljoy_image/polljoy_bg_4_3.png";
        }
        return "http://bundles.evdafen.example/omg/polljoy_image/polljoy_bg_16_9.png";
    }
	
	public static int Session
	{
        get
        {
            return _session;
        }
        set
        {
            _session = value;
        }
    }

    /// <summary>
    /// Builds and shows the poll view for the current poll. Each guard returns silently except the
    /// empty-poll case, which tells the delegate no poll was found.
    /// </summary>
    public static void showPoll()
    {
        // show poll content
        if (_pjPoll == null || _pjPoll.Count == 0)
        {
            // This covers both "no poll set fetched" and "fetched but empty".
            if (_delegate != null)
            {
                _delegate.PJPollNotAvailable(PJResponseStatus.PJNoPollFound);
            }
            return;
        }

        // Checked before the prefab exists, so a second call during a visible poll does nothing.
        if (isPollInView == true)
            return;

        try
        {
            // this is to make sure no duplication

            if (polljoyUI != null)
                return;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }

        // Sets isPollInView before the UI exists, so getPoll and showPoll calls made from the
        // delegate's callback are rejected.
        PollWillShow();

        // Showing a poll clears both request locks, so the next getPoll after dismissal can
        // proceed.
        isThankYouScreen = false;
        isRewardScreen = false;
        isSessionCallRunning = false;
        isGetPollCallInProcess = false;

        // Picks the prefab by screen ratio, defaulting to 16:9; the slight negative z places it
        // just in front of z 0.
        if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_3_BY_2)
        {
            polljoyUI = (GameObject)GameObject.Instantiate(Resources.Load(PolljoyConstants.POLLJOY_APP_UI_MANAGER_3X2), new Vector3(0, 0, -0.01F), Quaternion.identity);
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_4_BY_3)
        {
            polljoyUI = (GameObject)GameObject.Instantiate(Resources.Load(PolljoyConstants.POLLJOY_APP_UI_MANAGER_4X3), new Vector3(0, 0, -0.01F), Quaternion.identity);
        }
        else
        {
            polljoyUI = (GameObject)GameObject.Instantiate(Resources.Load(PolljoyConstants.POLLJOY_APP_UI_MANAGER_16X9), new Vector3(0, 0, -0.01F), Quaternion.identity);
        }

        // Activates the portrait or landscape child from Screen.orientation. Every orientation
        // other than the two portrait values, such as LandscapeLeft or AutoRotation, counts as
        // landscape.
        PolljoyOrientationChangeManger orient = polljoyUI.GetComponent<PolljoyOrientationChangeManger>();

        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            orient.portrait.SetActive(true);
            orient.lanscape.SetActive(false);
            orient.lastOrientation = Screen.orientation.ToString();
            isPortraitMode = true;
        }
        else
        {
            orient.portrait.SetActive(false);
            orient.lanscape.SetActive(true);
            orient.lastOrientation = Screen.orientation.ToString();
            isPortraitMode = false;
        }

        // Clears any open-ended text saved from an earlier rotation so a new view starts empty.
        ResetMangeOrientationChangeText();

        // step 1: set BG, overlay
        setPollContents();

        // Fired after setPollContents, so the delegate sees a fully filled view.
        PollDidShow();
    }

    ///
    /// Multi-Chioce Poll Setting
    ///
    public static void SetMPollContents()
    {
        // Fills option slots 1 to N in reverse choice order. With choices A, B and C, slot 1 gets
        // C, slot 2 gets B and slot 3 gets A; slot 4 is hidden by the loop below.
        for (int i = 0; i < _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices.Count; i++)
        {
            GameObject container = GameObject.Find(PolljoyConstants.POLL_MC_OPTION_PREFIX + (i + 1));
            container.transform.localScale = scaleVisible;

            GameObject button = GameObject.Find(PolljoyConstants.POLL_MC_BUTTON_PREFIX + (i + 1));

            QuestionUIManger uiManager = button.GetComponentInChildren<QuestionUIManger>();

            // decide if choices button should load font color from webservice
            UILabel uiButton = uiManager.Label.GetComponent<UILabel>();
            uiButton.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices[_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices.Count - 1 - i].ToString();

            // The label colour always comes from the app settings, whether or not the button uses
            // a texture.
            uiButton.color = PJUtility.GetColorFromHex(_app.ButtonFontColor);

            // choice button texture
            string imageURL = string.Empty;

            // The button image follows the current orientation; the landscape one is the fixed
            // address from GetButtonLandUrl.
            if (isPortraitMode)
            {
                imageURL = GetButtonPortraitUrl();
            }
            else
            {
                imageURL = GetButtonLandUrl();
            }

            // The texture is used only if the loader exists, the image is already cached and
            // textures are enabled; otherwise the sliced sprite is tinted with ButtonColor.
            if (textureLoader != null && (textureLoader.GetTexture(imageURL) != null) && IsEnableTextures)
            {
                uiManager.isButtonImageURL(true);

                try
                {
                    UITexture uiButtonTexture = uiManager.Image_Texture.GetComponent<UITexture>();

                    Texture texture = textureLoader.GetTexture(imageURL);

                    if (uiButtonTexture != null)
                    {
                        uiButtonTexture.mainTexture = texture;
                    }
                }
                catch (Exception e)
                {
                    // fall back to non texture
                    uiManager.isButtonImageURL(false);

                    UISprite uiButtonNonTexturebg = uiManager.Slice_Sprite.GetComponent<UISprite>();
                    uiButtonNonTexturebg.color = PJUtility.GetColorFromHex(_app.ButtonColor);
                }
            }
            else
            {
                uiManager.isButtonImageURL(false);
                UISprite uiButtonNonTexturebg = uiManager.Slice_Sprite.GetComponent<UISprite>();
                uiButtonNonTexturebg.color = PJUtility.GetColorFromHex(_app.ButtonColor);
            }

            // choice button On Tap tone
            container.GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;

            // play the assigned sound if virtual amount is more than zero
            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount > 0)
            {
                // With a reward and no required answer, every choice gets the reward sound; with a
                // required answer, only the matching choice does, and the others keep the tap
                // sound set above.
                if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(string.Empty))
                {
                    if (Polljoy.customSound != null)
                    {
                        container.GetComponent<UIPlaySound>().audioClip = Polljoy.customSound;
                    }
                }
                else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices[_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices.Count - 1 - i].ToString()))
                {
                    if (Polljoy.customSound != null)
                    {
                        container.GetComponent<UIPlaySound>().audioClip = Polljoy.customSound;
                    }
                }
            }

        }

        // hide all other buttons not used
        for (int i = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices.Count; i < 4; i++)
        {
            // Four slots are assumed: with 2 choices, slots 3 and 4 are scaled to zero.
            GameObject container = GameObject.Find(PolljoyConstants.POLL_MC_OPTION_PREFIX + (i + 1));
            container.transform.localScale = scaleInvisible;
        }
        // Orientation-restore data is cleared after the multiple-choice view is built, since it
        // only applies to open-ended polls.
        ResetMangeOrientationChangeText();
    }


    ///
    /// Image Poll Setting
    ///
    public static void changeSelectedImagePoll(string imageFile)
    {
        // Looks up the image URL for the tapped key; a key missing from ChoiceImageUrl throws
        // KeyNotFoundException.
        string imageSelectedUrl = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.ChoiceImageUrl[imageFile];

        GameObject g = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE);
        UITexture uiImageSelectedUrl = g.GetComponent<UITexture>();

        // The main texture's label holds the currently previewed key and acts as selection state.
        UILabel label = g.GetComponent<UILabel>();

        Texture texture = textureLoader.GetTexture(imageSelectedUrl);

        if (uiImageSelectedUrl != null)
        {
            uiImageSelectedUrl.mainTexture = texture;
            // disable the confirm button
            if (label.text != imageFile)
            {
                // First tap on a different image previews it and hides confirm; tapping the same
                // image again reveals confirm, so choosing takes two taps.
                label.text = imageFile;
                GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).transform.localScale = scaleInvisible;
            }
            else
            { // show the confirm button
                // The first image is already previewed by SetImagePollContents, so tapping it once
                // shows confirm straight away.
                GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).transform.localScale = scaleVisible;
            }
        }

        // play the assigned sound for tap button 
        GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;

        // Same reward-sound rule as multiple choice, compared against the previewed key, which is
        // now the tapped one.
        if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount > 0)
        {
            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(string.Empty))
            {
                if (Polljoy.customSound != null)
                {
                    GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customSound;
                }
            }
            else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(label.text))
            {
                if (Polljoy.customSound != null)
                {
                    GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customSound;
                }
            }
            else
            {
                // play the assigned sound for tap button 
                GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;
            }
        }
        else
        {
            // play the assigned sound for tap button 
            GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;
        }

    }

    // image poll setting
    public static void SetImagePollContents()
    {
        // Builds the image poll. The confirm button starts hidden, the first image is previewed in
        // the main texture with its key in the label, and each image fills thumbnail slots 1 to 4.
        // Any exception stops the build without a message, and nothing is done when the loader is
        // null.
        string imageURL = string.Empty;
        int counter = 1;

        if (textureLoader != null)
        {
            try
            {
                //
                // Set the params for the confirm button
                //
                GameObject confirmButton = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON);
                // Confirm stays hidden until the player taps the previewed image again (see
                // changeSelectedImagePoll).
                confirmButton.transform.localScale = scaleInvisible;

                UIPlaySound onTapSound = confirmButton.GetComponent<UIPlaySound>();

                // Missing UIPlaySound components are added so every tappable piece can carry a
                // sound.
                if (onTapSound == null)
                {
                    confirmButton.AddComponent<UIPlaySound>();
                }
                confirmButton.GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;

                UITexture uiConfirmButtonTexture;
                Texture texture;
                UILabel confirmLabel;


                UISprite uiConfirmButtonNonTexturebg = confirmButton.GetComponent<QuestionUIManger>().Slice_Sprite.GetComponent<UISprite>();
                uiConfirmButtonNonTexturebg.color = PJUtility.GetColorFromHex(_app.ButtonColor);

                // image button text font color
                confirmLabel = confirmButton.GetComponent<QuestionUIManger>().Label.GetComponent<UILabel>();
                confirmLabel.color = PJUtility.GetColorFromHex(_app.ButtonFontColor);


                //
                // Load images button
                //
                foreach (KeyValuePair<string, string> keyVal in _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.ChoiceImageUrl)
                {
                    imageURL = keyVal.Value;

                    // Only the first entry also fills the main preview; the variable is reused,
                    // and the reward-sound lines target the confirm button found by name.
                    if (counter == 1)
                    {
                        confirmButton = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE);
                        onTapSound = confirmButton.GetComponent<UIPlaySound>();

                        if (onTapSound == null)
                        {
                            confirmButton.AddComponent<UIPlaySound>();
                        }
                        confirmButton.GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;

                        confirmButton.transform.localScale = scaleVisible;

                        confirmLabel = confirmButton.GetComponent<UILabel>();

                        uiConfirmButtonTexture = confirmButton.GetComponent<UITexture>();

                        texture = textureLoader.GetTexture(imageURL);

                        if (uiConfirmButtonTexture != null)
                        {
                            uiConfirmButtonTexture.mainTexture = texture;
                            confirmLabel.text = keyVal.Key;
                        }

                        //
                        // if virtual award texture , then also assign this texture to the play sound
                        //
                        if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount > 0)
                        {
                            // Compares against the first image's key, which is the previewed one
                            // at this point.
                            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(string.Empty))
                            {
                                if (Polljoy.customSound != null)
                                {
                                    GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customSound;
                                }
                            }
                            else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(confirmLabel.text))
                            {
                                if (Polljoy.customSound != null)
                                {
                                    GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customSound;
                                }
                            }
                            else
                            {
                                // play the assigned sound for tap button 
                                GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;
                            }
                        }
                        else
                        {
                            // play the assigned sound for tap button 
                            GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;
                        }
                    }

                    // Thumbnail slots are named with the counter, 1 to 4; the label stores the key
                    // that changeSelectedImagePoll receives.
                    confirmButton = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_TEXTURE + (counter));

                    onTapSound = confirmButton.GetComponent<UIPlaySound>();

                    if (onTapSound == null)
                    {
                        confirmButton.AddComponent<UIPlaySound>();
                    }
                    confirmButton.GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;

                    confirmButton.transform.localScale = scaleVisible;

                    uiConfirmButtonTexture = confirmButton.GetComponent<UITexture>();
                    confirmLabel = confirmButton.GetComponent<UILabel>();

                    texture = textureLoader.GetTexture(imageURL);

                    if (uiConfirmButtonTexture != null)
                    {
                        uiConfirmButtonTexture.mainTexture = texture;
                        confirmLabel.text = keyVal.Key;
                    }

                    counter++;
                }

                // hide all other buttons not used
                for (; counter < 5; counter++)
                {
                    // Hides unused thumbnail slots, so with 3 images only slot 4 is hidden; more
                    // than 4 images would need slots that this loop never hides.
                    confirmButton = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_TEXTURE + (counter));
                    confirmButton.transform.localScale = scaleInvisible;
                }
            }
            catch (Exception e)
            {

            }
        }
    }

    ///
    /// Open End Poll Setting
    ///
    public static void SetOpenEndPollContents()
    {

        // Fills the open-ended view: submit button look and text, the input text (restored after a
        // rotation or cleared), and the submit sound.
        QuestionUIManger uiManager = GameObject.Find(PolljoyConstants.POLL_SUBMIT_BUTTON_SUBMIT).GetComponentInChildren<QuestionUIManger>();

        string imageURL = string.Empty;

        // select which image to load, landscape or portrait-
        if (isPortraitMode)
        {
            imageURL = GetButtonPortraitUrl();
        }
        else
        {
            imageURL = GetButtonLandUrl();
        }

        // Same texture-or-colour rule as the multiple-choice buttons.
        if (textureLoader != null && (textureLoader.GetTexture(imageURL) != null) && IsEnableTextures)
        {
            uiManager.isButtonImageURL(true);

            try
            {
                UITexture uiButtonTexture = uiManager.Image_Texture.GetComponent<UITexture>();

                Texture texture = textureLoader.GetTexture(imageURL);

                if (uiButtonTexture != null)
                {
                    uiButtonTexture.mainTexture = texture;
                }
            }
            catch (Exception e)
            {
                // fall back to non texture
                uiManager.isButtonImageURL(false);

                UISprite uiButtonNonTexturebg = uiManager.Slice_Sprite.GetComponent<UISprite>();

                uiButtonNonTexturebg.color = PJUtility.GetColorFromHex(_app.ButtonColor);
            }
        }
        else
        {
            uiManager.isButtonImageURL(false);
            UISprite uiButtonNonTexturebg = uiManager.Slice_Sprite.GetComponent<UISprite>();

            uiButtonNonTexturebg.color = PJUtility.GetColorFromHex(_app.ButtonColor);
        }

        // Label
        UILabel uiSubmitButton = uiManager.Label.GetComponent<UILabel>();
        // The submit label comes from the poll itself, not from app settings.
        uiSubmitButton.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.SubmitButtonText;
        
        uiSubmitButton.color = PJUtility.GetColorFromHex(_app.ButtonFontColor);

        // grab back from memory if screen oritentation change occurs
        try
        {

            // Typed text is restored only when a rotation was flagged and the saved poll index is
            // the current one; otherwise the field is cleared, so text never carries over to a
            // different poll.
            if (PolljoyConstants.IS_ORIENTATION_CHANGE_OCCUR == true
                && PolljoyConstants.CURRENT_OPEND_POLL == _pjPoll.CurrentPoll)
            {
                UILabel uiInput = GameObject.Find(PolljoyConstants.POLL_OPEN_RESPONSE).GetComponent<UILabel>();
                uiInput.text = PolljoyConstants.CURRENT_OPEN_END_TEXT;
            }
            else
            {
                UILabel uiInput = GameObject.Find(PolljoyConstants.POLL_OPEN_RESPONSE).GetComponent<UILabel>();
                uiInput.text = string.Empty;
            }
        }
        catch (Exception e)
        {

        }

        // play the assigned sound for tap button 
        if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount > 0)
        {
            // Open-ended answers cannot be matched against VirtualRewardAnswer, so any rewarded
            // open poll gets the reward sound, or the tap sound if the reward sound is missing.
            GameObject.Find(PolljoyConstants.POLL_SUBMIT_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customSound != null ? Polljoy.customSound : Polljoy.customTapSound;
        }
        else
        {
            // play the assigned sound for tap button 
            GameObject.Find(PolljoyConstants.POLL_SUBMIT_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;
        }

    }
	
    /// <summary>
    /// Set the position coordinates for various components used in the view
    /// </summary>
    public static void SetScalingByRes()
    {
		// Moves widgets once per orientation per poll, tracked by LandscapeRendered and
		// PortraitRendered, which ShowNextPoll resets. The flags matter because the moves are
		// relative to the current positions; running twice would move them twice. Any exception
		// skips the rest of the block silently.
		try
		{
		    // Common View Positioning begins & used in all sub-views of Poll
		    if (!isPortraitMode && _pjPoll.LandscapeRendered == false)
		    {
		        // Location 1 in landscape moves the close button to the right side and, for
		        // non-image polls, mirrors logo, reward icon, question, earn view and question
		        // view from right to left.
		        if (_app.CloseButtonLocation == 1)
		        {
		            if (!_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type.Equals(PolljoyConstants.IS_IMAGE_POLL))
		            {
		                // Close button is on Right side of poll view - Flip only Font and Font BG
		                // Flip Font
		                // Flip Font BG
		                // Flip Tap2Earn image
		                // Flip Tap2Earn icon
		                // Flip Tap2Earn count text
		                // Flip Reward icon
		                // Flip Polljoy logo
		                // Flip Tap Message - No Movement required as it is OK in both sides
						// Image poll does not have any of the above
						
		                // Gets x-coord of GameObject  - Flip Polljoy logo
		                GameObject g = GameObject.Find(PolljoyConstants.POLL_TEXTURE);

		                // Mirroring happens only while the logo is on the right (x above 0), so an
		                // already-flipped layout is not flipped back.
		                if (g.transform.localPosition.x > 0)
		                {
		                    // Puts it on left side from right

		                    Vector3 tempVector = new Vector3(-(g.transform.localPosition.x), g.transform.localPosition.y, g.transform.localPosition.z);
		                    g.transform.localPosition = tempVector;

		                    // Reward icon

		                    g = GameObject.Find(PolljoyConstants.POLL_REWARD_VIEW);
		                    tempVector = new Vector3(-(g.transform.localPosition.x), g.transform.localPosition.y, g.transform.localPosition.z);
		                    g.transform.localPosition = tempVector;

		                    // Font

		                    g = GameObject.Find(PolljoyConstants.POLL_QUESTION);
		                    tempVector = new Vector3(-(g.transform.localPosition.x), g.transform.localPosition.y, g.transform.localPosition.z);
		                    g.transform.localPosition = tempVector;

		                    // Tap2Earn

		                    g = GameObject.Find(PolljoyConstants.POLL_EARN_VIEW);
		                    tempVector = new Vector3(-(g.transform.localPosition.x), g.transform.localPosition.y, g.transform.localPosition.z);
		                    g.transform.localPosition = tempVector;
							
							// gets x-coord of question so that we can move Answer Layer
							g = GameObject.Find(PolljoyConstants.POLL_QUESTION_VIEW);
		                    tempVector = new Vector3(-(g.transform.localPosition.x), g.transform.localPosition.y, g.transform.localPosition.z);
		                    g.transform.localPosition = tempVector;

		                }
		            }

		            // Gets x-coord of Close Button
		            GameObject gClose = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON);

		            if (gClose.transform.localPosition.x < 0)
		            {
		                // Mirrors the close button from left to right and subtracts the scaled
		                // offsets. With x -200, CloseButtonOffsetX 3 and a multiplier of 5, the
		                // new x is 200 - 15 = 185; y drops by CloseButtonOffsetY times the same
		                // multiplier.
		                Vector3 tempVectorClose = new Vector3(-(gClose.transform.localPosition.x) - (_app.CloseButtonOffsetX * PJUtility.GetCloseButtonOffset())
		                    , gClose.transform.localPosition.y - (_app.CloseButtonOffsetY * PJUtility.GetCloseButtonOffset())
		                    , gClose.transform.localPosition.z);
		                gClose.transform.localPosition = tempVectorClose;
		            }
		        }
		        else
		        {
		            // Do not flip anything - just set close button
		            GameObject gClose = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON);
		            // Other locations in landscape keep the side and only nudge: x grows by the
		            // scaled X offset and y shrinks by the scaled Y offset.
		            Vector3 tempVectorClose = new Vector3(gClose.transform.localPosition.x + (_app.CloseButtonOffsetX * PJUtility.GetCloseButtonOffset()), gClose.transform.localPosition.y - (_app.CloseButtonOffsetY * PJUtility.GetCloseButtonOffset()), gClose.transform.localPosition.z);
		            gClose.transform.localPosition = tempVectorClose;
		        }

		        // Marking this orientation done prevents the relative moves above from being
		        // applied again after a rotation back.
		        _pjPoll.LandscapeRendered = true;
		    }
		    else if (isPortraitMode && _pjPoll.PortraitRendered == false)
		    {
		        // Close button is on Right side of poll view - Flip only a few UI components
		        if (_app.CloseButtonLocation == 1)
		        {
		        	// Location 1 in portrait keeps the close button's side and moves it inward by
		        	// the scaled X offset.
		        	GameObject gClose = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON);

		            Vector3 tempVectorClose = new Vector3(gClose.transform.localPosition.x - (_app.CloseButtonOffsetX * PJUtility.GetCloseButtonOffset()), gClose.transform.localPosition.y - (_app.CloseButtonOffsetY * PJUtility.GetCloseButtonOffset()), gClose.transform.localPosition.z);
		            gClose.transform.localPosition = tempVectorClose;
		        }
		        else
		        {
		            // Close button is on Left side of poll view - Flip only Font and Font BG
		            GameObject gClose = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON);
		            // Other locations in portrait mirror the close button without checking its
		            // sign, then add the offset. With x 150 and a scaled offset of 15 the result
		            // is -135, so this relies on PortraitRendered to run once.
		            Vector3 tempVectorClose = new Vector3(-gClose.transform.localPosition.x + (_app.CloseButtonOffsetX * PJUtility.GetCloseButtonOffset()), gClose.transform.localPosition.y - (_app.CloseButtonOffsetY * PJUtility.GetCloseButtonOffset()), gClose.transform.localPosition.z);
		            gClose.transform.localPosition = tempVectorClose;

		            // Flip Tap2Earn
		            if (!_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type.Equals(PolljoyConstants.IS_IMAGE_POLL))
		            {
		                GameObject g = GameObject.Find(PolljoyConstants.POLL_EARN_VIEW);
		                Vector3 tempVector = new Vector3(-(g.transform.localPosition.x), g.transform.localPosition.y, g.transform.localPosition.z);
		                g.transform.localPosition = tempVector;
		            }
		        }

		        // Set even for image polls, where the earn view is not moved.
		        _pjPoll.PortraitRendered = true;
		    }

		}
		catch(Exception e)
		{
			
		}
		
		// Outside the try, so the close button gets the tap sound even when repositioning failed.
		GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).GetComponent<UIPlaySound>().audioClip = Polljoy.customTapSound;

    }
	

    /// <summary>
    /// Returns a per-ratio scale: 3:2 gives 20 by 23 in both orientations, 4:3 gives 26 by 20 in
    /// landscape and 20 by 27 in portrait, and other ratios give 20 by 20.
    /// </summary>
    public static Vector3 getScaleSize()
    {
        Vector3 scaleSize;

        if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_3_BY_2)
        {
            if (!isPortraitMode)
            {

                scaleSize = new Vector3(20.0f, 23f, 1.0f);
            }
            else
            {
                scaleSize = new Vector3(20, 23f, 1.0f);
            }
        }
        else if (PJUtility.GetDeviceResolution() == PolljoyConstants.SCREEN_4_BY_3)
        {
            if (!isPortraitMode)
            {
                scaleSize = new Vector3(26f, 20f, 1.0f);
            }
            else
            {
                scaleSize = new Vector3(20f, 27f, 1.0f);
            }
        }
        else
        {
            //this is default - original one
            scaleSize = new Vector3(20f, 20f, 1.0f);
        }

        return scaleSize;
    }

    public static void setPollContents()
    {
        // Rebuilds the whole view for the current poll. The order matters: pick and fill the type
        // view, then question text, then background and border (which need the poll type), then
        // the poll image, then the border-width key, then the reward layer, and last the screen
        // state.
        PollViewManger viewManager = GameObject.Find(PolljoyConstants.POLL_MAIN_PANEL).GetComponent<PollViewManger>();

        // Any type other than multiple choice or image is shown as open-ended.
        if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type.Equals(PolljoyConstants.IS_MULTIPLE_CHOICE))
        {
            if (viewManager != null)
            {
                viewManager.OpenEndView.SetActive(false);
                viewManager.ImagePollView.SetActive(false);

                viewManager.MultiChoiceView.SetActive(true);	// show Multiple Choices

                // Positions are fixed before content is filled so that each fill works on the
                // final layout.
                SetScalingByRes();
                SetMPollContents();



            }
        }
        else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type.Equals(PolljoyConstants.IS_IMAGE_POLL))
        {
            if (viewManager != null)
            {
                viewManager.OpenEndView.SetActive(false);
                viewManager.ImagePollView.SetActive(true);	// show Image Poll

                viewManager.MultiChoiceView.SetActive(false);

                SetScalingByRes();
                SetImagePollContents();
            }
        }
        else
        {
            if (viewManager != null)
            {
                viewManager.MultiChoiceView.SetActive(false);
                viewManager.ImagePollView.SetActive(false);

                viewManager.OpenEndView.SetActive(true);	// show Open Ended Poll

                SetScalingByRes();
                SetOpenEndPollContents();
            }
        }

        // set question layer to visible
        GameObject.Find(PolljoyConstants.POLL_QUESTION_VIEW).transform.localScale = scaleVisible;

        // hide Tap2Earn layer
        GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleInvisible;

        // update system-wide question text
        UILabel uiQuestion = GameObject.Find(PolljoyConstants.POLL_QUESTION).GetComponent<UILabel>();

        // Question text is set here for every state; the popup reward and thank-you screens
        // overwrite it with CustomMessage afterwards.
        uiQuestion.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollText;

        uiQuestion.color = PJUtility.GetColorFromHex(_app.FontColor);

        // update poll texture / image if needed

        setPollWindowBgAndBorder(); //  moved here becuase i need to know the type of poll when i want to set the border color

        // String == in C# compares values, so this matches the Equals checks used elsewhere.
        if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type != PolljoyConstants.IS_IMAGE_POLL)
        {
            PollImageUIManager pollImage = GameObject.Find(PolljoyConstants.POLL_TEXTURE).GetComponent<PollImageUIManager>();

            try
            {
                // Image fallback order: the poll's own image, then the app default image, then
                // PollImageSpecialCase when neither is cached or textures are off.
                if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollImageUrl) != null && IsEnableTextures)
                {
                    pollImage.isPollImageURL(true);
                    UITexture uiPollImage = pollImage.Poll_Texture.GetComponent<UITexture>();
                    Texture texture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollImageUrl);

                    if (uiPollImage != null)
                    {
                        uiPollImage.mainTexture = texture;
                    }
                }
                else if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.DefaultImageUrl) != null && IsEnableTextures)
                {
                    pollImage.isPollImageURL(true);
                    UITexture uiPollImage = pollImage.Poll_Texture.GetComponent<UITexture>();
                    Texture texture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.DefaultImageUrl);
                    if (uiPollImage != null)
                    {
                        uiPollImage.mainTexture = texture;
                    }
                }
                else // fall back to default logo
                {
                    pollImage.PollImageSpecialCase();
                }
            }
            catch (Exception e)
            {

            }
        }

        // The key is recorded after setPollWindowBgAndBorder ran above, so the first render of
        // each type and orientation gets the extra border width and later renders do not.
        if (isPortraitMode)
        {
            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_IMAGE_POLL)
            {
                if (!hasAddBorderWidth.Contains("I-P"))
                {
                    hasAddBorderWidth.Add("I-P");
                }
            }
            else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_MULTIPLE_CHOICE)
            {
                if (!hasAddBorderWidth.Contains("M-P"))
                {
                    hasAddBorderWidth.Add("M-P");
                }
            }
            else
            {
                if (!hasAddBorderWidth.Contains("O-P"))
                {
                    hasAddBorderWidth.Add("O-P");
                }
            }
        }
        else
        {
            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_IMAGE_POLL)
            {
                if (!hasAddBorderWidth.Contains("I-L"))
                {
                    hasAddBorderWidth.Add("I-L");
                }
            }
            else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_MULTIPLE_CHOICE)
            {
                if (!hasAddBorderWidth.Contains("M-L"))
                {
                    hasAddBorderWidth.Add("M-L");
                }
            }
            else
            {
                if (!hasAddBorderWidth.Contains("O-L"))
                {
                    hasAddBorderWidth.Add("O-L");
                }
            }
        }

        // hide the reward layer
        GameObject.Find(PolljoyConstants.POLL_REWARD_VIEW).transform.localScale = scaleInvisible;
		
        //
        // reward part of the code starts here , UI is different
        //
        setRewardContents();

        // Rebuilding during the reward or thank-you state, for example after a rotation, redraws
        // that screen instead of the question; otherwise the Mandatory flag decides whether the
        // close button is shown.
        if (isRewardScreen)
        {
            // reward content resides here
            SetCollectRewardScreen();
        }
        else if (isThankYouScreen)
        {
            SetThanksScreen();
        }
        else
        {
            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Mandatory)
            {
                GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).transform.localScale = scaleInvisible;
            }
            else
            {
                GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).transform.localScale = scaleVisible;
            }
        }
    }

    public static void setPollWindowBgAndBorder()
    {

        UIPanel uiBGOverlay = GameObject.Find(PolljoyConstants.POLL_OVERLAY).GetComponent<UIPanel>();
        // Only an OverlayAlpha of exactly 100 makes the overlay fully transparent; any other
        // value, such as 50 or 0, gives a fixed 0.75.
        if (_app.OverlayAlpha == 100)
        {
            uiBGOverlay.alpha = 0f;

        }
        else
        {
            uiBGOverlay.alpha = 0.75f;
        }

        PollWindowUIManager pollWindowBg = GameObject.Find(PolljoyConstants.POLL_BG).GetComponent<PollWindowUIManager>();

        UISprite uiBG = pollWindowBg.UISpriteBG.GetComponent<UISprite>();
        uiBG.color = PJUtility.GetColorFromHex(_app.BackgroundColor);    // non texture-setting

        // BackgroundAlpha is a percentage, so 80 becomes a panel alpha of 0.8.
        pollWindowBg.BackgroundPanel.GetComponent<UIPanel>().alpha = _app.BackgroundAlpha / 100f;

        // The close button's look is only set on question screens; reward and thank-you screens
        // hide it.
        if (!isThankYouScreen && !isRewardScreen)
        {
            if (textureLoader != null && textureLoader.GetTexture(_app.CloseButtonImageUrl) != null && IsEnableTextures)
            {
                try
                {
                    UITexture uiCloseImage = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON_TEXTURE).GetComponent<UITexture>();

                    if (uiCloseImage != null)
                    {
                        uiCloseImage.mainTexture = textureLoader.GetTexture(_app.CloseButtonImageUrl);

                        // When the image is used, the coloured fallback is hidden by collapsing
                        // its y scale to zero.
                        GameObject colorOfClose = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON_COLOR);
                        Vector3 colorOfClosScale = colorOfClose.transform.localScale;
                        colorOfClosScale.y = 0;
                        colorOfClose.transform.localScale = colorOfClosScale;
                    }
                }
                catch (Exception e)
                {

                }
            }
            else
            {
                // Without an image, the texture is hidden and the label-based close mark takes the
                // question font colour.
                GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON_TEXTURE).transform.localScale = scaleInvisible;
                UILabel gCloseButtonColor = GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON_COLOR).GetComponent<UILabel>();
                gCloseButtonColor.color = PJUtility.GetColorFromHex(_app.FontColor);
            }
        }

        //
        // set background - blacklist to black out background
        //
        // check for blacklist here and hide the overlay object
        if (_delegate != null && _delegate.PJShowCustomBackground(true))
        {
            // When the delegate asks for its own background, both the poll background and the dim
            // overlay are hidden, and no border is set.
            GameObject.Find(PolljoyConstants.POLL_BG).transform.localScale = scaleInvisible;
            GameObject.Find(PolljoyConstants.POLL_OVERLAY).transform.localScale = scaleInvisible;
        }
        else
        {
            // select which image to load, landscape or portrait - same rule as button
            string imageURL = string.Empty;

            if (isPortraitMode)
            {
                imageURL = GetBorderPortraitUrl();
            }
            else
            {
                imageURL = GetBorderLandUrl();
            }

            // Same texture-or-colour rule as the buttons, using the orientation's border image.
            if (textureLoader != null && (textureLoader.GetTexture(imageURL) != null) && IsEnableTextures)
            {

                pollWindowBg.isBorderURL(true);

                try
                {
                    UITexture textureBorder = pollWindowBg.textureBorder.GetComponent<UITexture>();

                    if (textureBorder != null)
                    {
                        textureBorder.mainTexture = textureLoader.GetTexture(imageURL);
                    }
                }
                catch (Exception e)
                {
                    // fall back to non texture
                    pollWindowBg.isBorderURL(false);
                    UISprite uiBorder = pollWindowBg.UISpriteBorder.GetComponent<UISprite>();
                    uiBorder.color = PJUtility.GetColorFromHex(_app.BorderColor);
                }
            }
            else
            {
                // Builds the same type-and-orientation key that setPollContents records, for
                // example "O-L" for an open-ended poll in landscape.
                string strTemp;
                if (isPortraitMode)
                {
                    if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_IMAGE_POLL)
                    {
                        strTemp = "I-P";
                    }
                    else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_MULTIPLE_CHOICE)
                    {
                        strTemp = "M-P";
                    }
                    else
                    {
                        strTemp = "O-P";
                    }
                }
                else
                {
                    if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_IMAGE_POLL)
                    {
                        strTemp = "I-L";
                    }
                    else if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type == PolljoyConstants.IS_MULTIPLE_CHOICE)
                    {
                        strTemp = "M-L";
                    }
                    else
                    {
                        strTemp = "O-L";
                    }
                }

                pollWindowBg.isBorderURL(false);

                UISprite uiBorder = pollWindowBg.UISpriteBorder.GetComponent<UISprite>();

                uiBorder.color = PJUtility.GetColorFromHex(_app.BorderColor);

                // Widening applies only on the first render of a key: BorderWidth "1" adds 5 to
                // width and height, "5" adds 15, and any other string adds nothing. A 400 by 300
                // border with "5" becomes 415 by 315.
                if (!hasAddBorderWidth.Contains(strTemp))
                {
                    // add border width
                    if (_app.BorderWidth == "1")
                    {
                        uiBorder.width = uiBorder.width + 5;
                        uiBorder.height = uiBorder.height + 5;
                    }
                    else if (_app.BorderWidth == "5")
                    {
                        uiBorder.width = uiBorder.width + 15;
                        uiBorder.height = uiBorder.height + 15;
                    }
                }
            }
        }
    }

    public static void setRewardContents()
    {
        // Shows the earn view with an icon and amount only for polls with a positive
        // VirtualAmount; otherwise the view is hidden.
        if (isRewardPoll())
        {
            GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleVisible;

            QuestionUIManger uiEarn = GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).GetComponent<QuestionUIManger>();

            try
            {
                // Icon fallback order: the poll's reward image, then the app reward image, then
                // the built-in default icon from Resources.
                if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollRewardImageUrl) != null && IsEnableTextures)
                {

                    uiEarn.isButtonImageURL(true);

                    UITexture uiEarnTexture = uiEarn.Image_Texture.GetComponent<UITexture>();

                    uiEarnTexture.mainTexture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollRewardImageUrl);
                }
                else if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.RewardImageUrl) != null && IsEnableTextures)
                {
                    uiEarn.isButtonImageURL(true);
                    UITexture uiEarnTexture = uiEarn.Image_Texture.GetComponent<UITexture>();
                    Texture texture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.RewardImageUrl);
                    uiEarnTexture.mainTexture = texture;
                }
                else
                {
                    // show token icon - 1 token
                    uiEarn.isButtonImageURL(true);
                    UITexture uiEarnTexture = uiEarn.Image_Texture.GetComponent<UITexture>();
                    uiEarnTexture.mainTexture = (Texture2D)Resources.Load(PolljoyConstants.POLL_DEFAULT_REWARD_ICON, typeof(Texture2D));
                }
            }
            catch (Exception e)
            {

            }

            UILabel uiEarnLabel = uiEarn.Label.GetComponent<UILabel>();
            // Concatenating with an empty string turns the integer amount into label text, for
            // example 50 becomes "50".
            uiEarnLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount + "";
            uiEarnLabel.color = PJUtility.GetColorFromHex(_app.FontColor);

            uiEarnLabel = GameObject.Find(PolljoyConstants.POLL_EARN_VIEW_EARN_LABEL).GetComponent<UILabel>();
            uiEarnLabel.color = PJUtility.GetColorFromHex(_app.FontColor);

        }
        else
        {
            GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleInvisible;
        }
    }


    public static void SetCollectRewardScreen()
    {
        isThankYouScreen = false;
        isRewardScreen = true;

        // Popup style switches the panel to the reward view with the custom message, amount, icon
        // and a collect button, and waits for that button. The other styles build a temporary
        // message over the answered widget and continue by themselves after _messageShowDuration.
        if (_rewardThankyouMessageStyle == PJRewardThankyouMessageStyle.PJRewardThankyouMessageStylePopup)
        {

            // hide close button
            GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).transform.localScale = scaleInvisible;

            // show the reward view
            GameObject.Find(PolljoyConstants.POLL_REWARD_VIEW).transform.localScale = scaleVisible;

            // hide anything else other than main panel
            GameObject.Find(PolljoyConstants.POLL_QUESTION_VIEW).transform.localScale = scaleInvisible;
            GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleInvisible;

            // QUESTION 
            UILabel uiCollect = GameObject.Find(PolljoyConstants.POLL_QUESTION).GetComponent<UILabel>();
            uiCollect.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.CustomMessage;

            // EARN VIEW
            QuestionUIManger uiCollectEarnView = GameObject.Find(PolljoyConstants.POLL_COLLECT_EARN_VIEW).GetComponentInChildren<QuestionUIManger>();

            // reward delegate goes here <virtualcurrency>
            UILabel uiCollectEarnViewLabel = uiCollectEarnView.Label.GetComponent<UILabel>();
            uiCollectEarnViewLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount + "";
            uiCollectEarnViewLabel.color = PJUtility.GetColorFromHex(_app.FontColor);

            if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollRewardImageUrl) != null && IsEnableTextures)
            {

                uiCollectEarnView.isButtonImageURL(true);

                UITexture uiCollectEarnViewTexture = uiCollectEarnView.Image_Texture.GetComponent<UITexture>();

                uiCollectEarnViewTexture.mainTexture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollRewardImageUrl);
            }
            else if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.RewardImageUrl) != null && IsEnableTextures)
            {
                uiCollectEarnView.isButtonImageURL(true);
                UITexture uiCollectEarnViewTexture = uiCollectEarnView.Image_Texture.GetComponent<UITexture>();
                Texture texture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.RewardImageUrl);
                uiCollectEarnViewTexture.mainTexture = texture;
            }
            else
            {
                // show token icon - 1 token
                uiCollectEarnView.isButtonImageURL(true);
                UITexture uiCollectEarnViewTexture = uiCollectEarnView.Image_Texture.GetComponent<UITexture>();
                uiCollectEarnViewTexture.mainTexture = (Texture2D)Resources.Load(PolljoyConstants.POLL_DEFAULT_REWARD_ICON, typeof(Texture2D));
            }



            // BUTTON
            QuestionUIManger uiRewardButton = GameObject.Find(PolljoyConstants.POLL_REWARD_BUTTON).GetComponentInChildren<QuestionUIManger>();

            UILabel uiRewardLabel = uiRewardButton.Label.GetComponent<UILabel>();
            uiRewardLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.CollectButtonText;
            uiRewardLabel.color = PJUtility.GetColorFromHex(_app.ButtonFontColor);

            // choice button texture
            string imageURL = string.Empty;

            if (isPortraitMode)
            {
                imageURL = GetButtonPortraitUrl();
            }
            else
            {
                imageURL = GetButtonLandUrl();
            }

            if (textureLoader != null && (textureLoader.GetTexture(imageURL) != null) && IsEnableTextures)
            {
                uiRewardButton.isButtonImageURL(true);
                UITexture uiRewardTextureFill = uiRewardButton.Image_Texture.GetComponent<UITexture>();
                Texture texture = textureLoader.GetTexture(imageURL);
                uiRewardTextureFill.mainTexture = texture;
            }
            else
            {
                uiRewardButton.isButtonImageURL(false);
                UISprite uiRewardNonTextureFill = uiRewardButton.Slice_Sprite.GetComponent<UISprite>();
                uiRewardNonTextureFill.color = PJUtility.GetColorFromHex(_app.ButtonColor);
            }
        }
        else
        {
            // hide close button
            GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).transform.localScale = scaleInvisible;

            // hide all other active tap2earn layer
            GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleInvisible;
            GameObject.Find(PolljoyConstants.POLL_REWARD_VIEW).transform.localScale = scaleInvisible;

            PollViewManger viewManager = GameObject.Find(PolljoyConstants.POLL_MAIN_PANEL).GetComponent<PollViewManger>();

            // For image polls the confirm button is hidden and the message is anchored on the main
            // preview instead, so the message covers the picture.
            if (answeredButton.name.Equals(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON))
            {
                answeredButton.transform.localScale = scaleInvisible;

                // use those as the template

                answeredButton = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE);

            }

            // get perimeter of what user click

            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(UICamera.current.transform, answeredButton.transform);

            // width information

            float x = bounds.center.x + Screen.width / 2 - bounds.size.x / 2;
            float y = Screen.height - (bounds.center.y + Screen.height / 2 + bounds.size.y / 2);

            float width = bounds.size.x;
            // The answered widget's height, measured relative to the current UI camera, sets the
            // icon size below.
            float height = bounds.size.y;

            //
            // create font
            //
            UILabel uiThanksLabel = GameObject.Find(PolljoyConstants.POLL_THANKS_BUTTON_LABEL).GetComponent<UILabel>();

            // collect view
            #region collectView
            //
            // Add the Parent container

            GameObject thanksContainer = NGUITools.AddChild(answeredButton.transform.parent.gameObject);

            // A QuestionUIManger is attached so the created label and image can be managed like a
            // button's parts.
            QuestionUIManger thanksContainerUIManager = thanksContainer.AddComponent<QuestionUIManger>();


            // Add the Label to the Parent container
            GameObject thanksLabelGameObject = NGUITools.AddChild(thanksContainer);

            thanksContainerUIManager.Label = thanksLabelGameObject;

            UILabel thanksLabel = thanksContainerUIManager.Label.AddComponent<UILabel>();

            thanksLabel.color = PJUtility.GetColorFromHex(_app.FontColor);
            thanksLabel.fontSize = uiThanksLabel.fontSize;
            thanksLabel.fontStyle = uiThanksLabel.fontStyle;
            thanksLabel.bitmapFont = uiThanksLabel.bitmapFont;
            thanksLabel.alignment = NGUIText.Alignment.Left;
            // ResizeFreely lets the label grow to fit its text, so its width is known when the
            // icon position is computed.
            thanksLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            thanksLabel.transform.localScale = scaleVisible;

            thanksLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount + " " + _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.CollectMsgText;



            // Add the Image to the Parent container
            GameObject thanksImageGameObject = NGUITools.AddChild(thanksContainer);

            thanksContainerUIManager.Image_Texture = thanksImageGameObject;

            UITexture thanksImage = thanksContainerUIManager.Image_Texture.AddComponent<UITexture>();

            // reward delegate goes here <icon>
            if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollRewardImageUrl) != null && IsEnableTextures)
            {
                thanksContainerUIManager.isButtonImageURL(true);
                thanksImage.mainTexture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollRewardImageUrl);

            }
            else if (textureLoader != null && textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.RewardImageUrl) != null && IsEnableTextures)
            {
                thanksContainerUIManager.isButtonImageURL(true);
                Texture texture = textureLoader.GetTexture(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.App.RewardImageUrl);
                thanksImage.mainTexture = texture;
            }
            else
            {
                // show token icon - 1 token
                thanksContainerUIManager.isButtonImageURL(true);
                thanksImage.mainTexture = (Texture2D)Resources.Load(PolljoyConstants.POLL_DEFAULT_REWARD_ICON, typeof(Texture2D));
            }

            thanksImage.transform.localScale = scaleVisible;

            float leftSideWidth;

            //
            // if the message type is image - do special handling for thanks message
            //

            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type.Equals("I"))
            {
                thanksLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount + "\n" + _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.CollectMsgText;


                // Image polls show the amount and message on two lines with an icon a quarter of
                // the widget height. With height 200 the icon is 50; with a label 153 wide,
                // leftSideWidth is (50 + 153) / 4 = 50 in integer maths, so the icon sits at x -60
                // and the label at x 50.
                int dim = (int)height / 4;
                int spa = 10;
                thanksImage.SetDimensions(dim, dim);

                // (label length + image dimensions ) / 4
                leftSideWidth = (dim + thanksLabel.width) / 4;
                thanksImage.transform.localPosition = new Vector3(-leftSideWidth - spa, 0, 0);
                thanksLabel.transform.localPosition = new Vector3(leftSideWidth, 0, 0);

            }
            else
            {
                // Other types use an icon 10 smaller than the widget. With height 60 the icon is
                // 50; with a label 130 wide, leftSideWidth is 45, so the icon sits at x -55 and
                // the label at 45 - 5 = 40.
                int dim = (int)height - 10;
                int spa = 10;

                thanksImage.SetDimensions(dim, dim);

                // (label length + image dimensions ) / 4
                leftSideWidth = (dim + thanksLabel.width) / 4;
                thanksImage.transform.localPosition = new Vector3(-leftSideWidth - spa, 0, 0);
                thanksLabel.transform.localPosition = new Vector3(leftSideWidth - spa / 2, 0, 0);

            }

            // The container takes the answered widget's local position, and the widget is hidden
            // below so the message replaces it.
            thanksContainer.transform.localPosition = answeredButton.transform.localPosition;
            thanksContainer.transform.localScale = scaleVisible;


            // remove the current button
            answeredButton.transform.localScale = scaleInvisible;
            #endregion

            // add overlay
            EnableUI(polljoyUI, false);
            // Colliders under the poll UI are turned off and a full-size collider is added, so
            // taps are blocked until WaitForNextAction restores them.
            GameObject overlay = addOverlay();

            // start counting before reset
            viewManager.StartCoroutine(WaitForNextAction(_messageShowDuration, thanksContainer, overlay));
        }

    }



    public static void SetThanksScreen()
    {

        isThankYouScreen = true;
        isRewardScreen = false;

        // Popup style reuses the reward view with the thank-you text and button; the other styles
        // put ThankyoutMsgText over the answered widget and continue after _messageShowDuration.
        if (_rewardThankyouMessageStyle == PJRewardThankyouMessageStyle.PJRewardThankyouMessageStylePopup)
        {
            // hide close button
            GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).transform.localScale = scaleInvisible;

            // show the reward view
            GameObject.Find(PolljoyConstants.POLL_REWARD_VIEW).transform.localScale = scaleVisible;

            // hide anything else other than main panel
            GameObject.Find(PolljoyConstants.POLL_COLLECT_EARN_VIEW).transform.localScale = scaleInvisible;
            GameObject.Find(PolljoyConstants.POLL_QUESTION_VIEW).transform.localScale = scaleInvisible;
            GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleInvisible;

            // EARN COUNT COLLECT EARN COUNT
            UILabel uiCollect = GameObject.Find(PolljoyConstants.POLL_COLLECT_EARN_COUNT).GetComponent<UILabel>();

            uiCollect.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount + "";
            uiCollect.color = PJUtility.GetColorFromHex(_app.FontColor);

            // THANKS LABEL
            UILabel uiThanksLabel = GameObject.Find(PolljoyConstants.POLL_THANKS_BUTTON_LABEL).GetComponent<UILabel>();
            uiThanksLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.ThankyouButtonText;
            uiThanksLabel.color = PJUtility.GetColorFromHex(_app.ButtonFontColor);

            // QUESTION - thanks message
            UILabel uiQuestion = GameObject.Find(PolljoyConstants.POLL_QUESTION).GetComponent<UILabel>();
            uiQuestion.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.CustomMessage;

            // choice button texture
            string imageURL = string.Empty; ;

            if (isPortraitMode)
            {
                imageURL = GetButtonPortraitUrl();
            }
            else
            {
                imageURL = GetButtonLandUrl();
            }


            // The thank-you popup reuses the reward button object, styled by the same
            // texture-or-colour rule.
            QuestionUIManger uiCollectButton = GameObject.Find(PolljoyConstants.POLL_REWARD_BUTTON).GetComponentInChildren<QuestionUIManger>();

            if (textureLoader != null && (textureLoader.GetTexture(imageURL) != null ) && IsEnableTextures)
            {
                uiCollectButton.isButtonImageURL(true);

                UITexture textureFill = uiCollectButton.Image_Texture.GetComponent<UITexture>();

                Texture texture = textureLoader.GetTexture(imageURL);

                textureFill.mainTexture = texture;
            }
            else
            {
                uiCollectButton.isButtonImageURL(false);

                UISprite nonTextureFill = uiCollectButton.Slice_Sprite.GetComponent<UISprite>();

                nonTextureFill.color = PJUtility.GetColorFromHex(_app.ButtonColor);
            }


        }
        else
        {

            // hide close button
            GameObject.Find(PolljoyConstants.POLL_CLOSE_BUTTON).transform.localScale = scaleInvisible;

            // hide all other active tap2earn layer
            GameObject.Find(PolljoyConstants.POLL_EARN_VIEW).transform.localScale = scaleInvisible;
            GameObject.Find(PolljoyConstants.POLL_REWARD_VIEW).transform.localScale = scaleInvisible;

            PollViewManger viewManager = GameObject.Find(PolljoyConstants.POLL_MAIN_PANEL).GetComponent<PollViewManger>();

            // Same image-poll anchor swap as the inline reward message.
            if (answeredButton.name.Equals(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON))
            {
                answeredButton.transform.localScale = scaleInvisible;

                // use those as the template

                answeredButton = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE);

            }

            // get perimeter of what user click

            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(UICamera.current.transform, answeredButton.transform);

            // width information

            float x = bounds.center.x + Screen.width / 2 - bounds.size.x / 2;
            float y = Screen.height - (bounds.center.y + Screen.height / 2 + bounds.size.y / 2);

            float width = bounds.size.x;
            float height = bounds.size.y;

            //
            // create font
            //

            UILabel uiThanksLabel = GameObject.Find(PolljoyConstants.POLL_THANKS_BUTTON_LABEL).GetComponent<UILabel>();



            GameObject thanksContainer = NGUITools.AddChild(answeredButton.transform.parent.gameObject);

            // A single label replaces the widget, taking its font settings from the thanks button
            // label.
            UILabel thanksLabel = thanksContainer.AddComponent<UILabel>();

            thanksLabel.color = PJUtility.GetColorFromHex(_app.FontColor);

            thanksLabel.fontSize = uiThanksLabel.fontSize;

            thanksLabel.fontStyle = uiThanksLabel.fontStyle;
            thanksLabel.bitmapFont = uiThanksLabel.bitmapFont;
            thanksLabel.alignment = uiThanksLabel.alignment;

            thanksLabel.transform.localPosition = answeredButton.transform.localPosition;
            thanksLabel.transform.localScale = scaleVisible;

            // The label takes the widget's measured size, so the message fills the footprint of
            // the button it replaces.
            thanksLabel.SetDimensions((int)width, (int)height);


            thanksLabel.text = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.ThankyoutMsgText;

            answeredButton.transform.localScale = scaleInvisible;

            // add overlay

            EnableUI(polljoyUI, false);

            // Input is blocked while the message shows; the coroutine later removes the label and
            // overlay and re-enables the colliders.
            GameObject overlay = addOverlay();

            // start counting before reset
            viewManager.StartCoroutine(WaitForNextAction(_messageShowDuration, thanksLabel.gameObject, overlay));
        }
    }
	
	/// <summary>
    /// Send request to server after user select a answer
    /// </summary>
    /// <param name="pollResponse"></param>
    public static void SendPollResponse(string pollResponse)
    {
        // Stores the answer on the current poll before sending it; performNextAcion later reads it
        // to pick a child poll.
        _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Response = pollResponse;

        // When a reward is tied to one answer and the player chose another, the amount is set to
        // 0, so isRewardPoll turns false and the thank-you path runs. With VirtualRewardAnswer
        // "Yes" and a response of "No", the reward is dropped; an empty VirtualRewardAnswer keeps
        // the reward for any answer, including the empty skip response.
        if ( _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(string.Empty) == false &&
            _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualRewardAnswer.Equals(pollResponse) == false)
            _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount = 0;

		CheckAndInstansiatAppManager();
		
        // The request goes out with the current session and device ids and the poll's token; the
        // listener only notifies the delegate.
        _responsePollAsyncTask = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER).GetComponent<PJPollResponseTask>();
		
        _responsePollAsyncTask.SetContents(_sessionId,  _deviceId, _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.PollToken, pollResponse);
		
        _responsePollAsyncTask.taskListener = new PJPollResponseListener( _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest);
		
		_responsePollAsyncTask.executeCall();
    }

    public static bool isRewardPoll()
    {
        // check if there is a need to reward user
        if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.VirtualAmount > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool isMorePollsToShow()
    {
        // True when a poll exists after the current index. With Count 3 and CurrentPoll 1, 3 > 2
        // gives true; at CurrentPoll 2 it gives false.
        if (_pjPoll.Count > (_pjPoll.CurrentPoll + 1))
        {
            return true;
        }
        return false;
    }

    public static void performNextAcion(GameObject gameObject)
    {
        // Called after the player answers. It stores the tapped widget, inserts any matching child
        // poll, and then shows the reward message, advances to the next poll, or shows the
        // thank-you message.
        answeredButton = gameObject;

        // Evaluated after SendPollResponse may have set the amount to zero.
        isRewardScreen = isRewardPoll();
        PJPoll pollBO = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest;
        string Response = pollBO.Response;

        if (pollBO.ChildPolls != null)
        {
            Poll childPoll = null;
            Dictionary<string, object> childPolls = pollBO.ChildPolls;
            // A child keyed by the exact answer wins; otherwise the "polljoyPollAnyAnswer" key
            // catches any answer.
            if (childPolls.ContainsKey(Response))
            {
                childPoll = childPolls[Response] as Poll;
            }
            else if (childPolls.ContainsKey("polljoyPollAnyAnswer"))
            {
                childPoll = childPolls["polljoyPollAnyAnswer"] as Poll;
            }

            if (childPoll != null)
            {
                // The child is inserted right after the current poll so it is shown next, and
                // Count is raised by hand to stay in step with the list, because isMorePollsToShow
                // reads Count.
                _pjPoll.Polls.Insert(_pjPoll.CurrentPoll + 1, childPoll);
                _pjPoll.Count += 1;
            }
        }

        // A reward always comes first; WaitForNextAction moves to the next poll after the message.
        if (isRewardScreen)
        {
            SetCollectRewardScreen();
        }
        else
        {
            if (isMorePollsToShow())
            { 
                if (_rewardThankyouMessageStyle == PJRewardThankyouMessageStyle.PJRewardThankyouMessageStyleChainPolls)
                {
                    // In chain style, polls other than type "T" open the URL tied to the chosen
                    // choice before the next poll appears.
                    if (pollBO.Type.Equals("T") == false)
                    {
                        // get url from currentPollRequest -> choice -> choiceUrls
                        OpenExternelURL(pollBO.Response);
                    }

                }

                // The next poll is shown at once with no thank-you message in between.
                ShowNextPoll();


            }
            else
            {
                // The last poll ends with a thank-you message; WaitForNextAction then dismisses
                // because isThankYouScreen is set.
                SetThanksScreen();
            }
        }
    }

    public static void ShowNextPoll()
    { 

        // Advances to the next poll inside the same UI instance; the caller must first check
        // isMorePollsToShow.
        _pjPoll.CurrentPoll += 1;
      
        // Clearing both flags lets SetScalingByRes reposition the layout for the new poll.
        _pjPoll.PortraitRendered = false;
        _pjPoll.LandscapeRendered = false;

        isThankYouScreen = false;
        isRewardScreen = false;

        setPollContents();
    }


    public static void SkipAndShowNextPoll()
    {
       if (_delegate != null)
            {
                _delegate.PJPollDidSkipped(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest );
            }
            // Unlike PollSkipped, this sends no response for the skipped poll and only notifies
            // the delegate.
            _pjPoll.CurrentPoll += 1;
    
            _pjPoll.PortraitRendered = false;
            _pjPoll.LandscapeRendered = false;
            isThankYouScreen = false;
            isRewardScreen = false;
            setPollContents();
    }

    public static void RewardUser()
    {
    }

    public static void PollWillDismiss()
    {
        if (_delegate != null)
        {
            _delegate.PJPollWillDismiss(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest);
        }
    }

    public static void PollDismiss()
    {
        if (_delegate != null)
        {
            // The texture cache is emptied only when a delegate is set, while isPollInView is
            // cleared in every case.
            _delegate.PJPollDidDismiss(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest);
            // Reset the texture cache on removing a poll
            if(textureLoader != null) {
            	textureLoader.UnloadAllTexture();
            }
        }
		
        isPollInView = false;

    }

    ///
    /// redundant methods for log
    ///
    public static void PollDidShow()
    {
        if (_delegate != null)
        {
            _delegate.PJPollDidShow(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest);
        }
    }

    public static void PollWillShow()
    {
        // The flag is set before the delegate is called, so a getPoll made from the callback is
        // refused.
        isPollInView = true;
        if (_delegate != null)
        {
            _delegate.PJPollWillShow(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest);
        }
    }

    public static void PollIsReady()
    {
        // Only polls currently in the list are reported; child polls appear there only after
        // performNextAcion inserts them.
        List<PJPoll> polls = new List<PJPoll>();

        foreach (Poll p in _pjPoll.Polls)
        {
            polls.Add(p.PollRequest);
        }
        // Ends the getPoll lock that LoadTextures kept during the downloads.
        isGetPollCallInProcess = false;
        if (_delegate != null)
        {
            _delegate.PJPollIsReady(polls);
        }
        PJDebug.Log(MethodBase.GetCurrentMethod() + ": " + PolljoyConstants.POLL_IS_READY, null);
    }

    public static void PollSkipped()
    {
        if (_delegate != null)
        {
            _delegate.PJPollDidSkipped(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest);
        }
        // A skip is recorded on the server as an empty answer.
        SendPollResponse(string.Empty);        
    }

    public static void OpenExternelURL(string res)
    {
        // Finds the index of the answer among the choices by string, and opens the URL at the same
        // index. With choices "A" and "B" and answer "B", i is 1 and ChoicesUrls needs at least 2
        // entries; no match leaves i at -1 and nothing opens.
        int i = -1;
        for (int j = 0; j < _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices.Count; j++)
        {
            string ch = _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Choices[j].ToString();
            if (res.Equals(ch))
            {
                i = j;
                break;
            }
        }

        if (i >= 0 && _pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.ChoiceUrl.ChoicesUrls.Count > i)
        {
            string url = GetPlatformRelatedURL(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.ChoiceUrl.ChoicesUrls[i]);
            if (url != null && !url.Equals(string.Empty))
            {
                Application.OpenURL(url);
            }
        }
    }

    public static string GetPlatformRelatedURL(ChoiceUrlsBO bo)
    {
        // Always returns the Android field, whatever the running platform.
        return bo.Android;
    }

    public static void MangeOrientationChangeText()
    {
        try
        {
        // Saves the open-ended text and its poll index into PolljoyConstants so
        // SetOpenEndPollContents can restore them after the view is rebuilt. If the field is
        // missing, the null lookup throws and the exception is swallowed.
        UILabel uiInput = GameObject.Find(PolljoyConstants.POLL_OPEN_RESPONSE).GetComponent<UILabel>();

        if ( uiInput != null)
        {
        	PolljoyConstants.CURRENT_OPEND_POLL = _pjPoll.CurrentPoll;
                PolljoyConstants.CURRENT_OPEN_END_TEXT = uiInput.text;
                PolljoyConstants.IS_ORIENTATION_CHANGE_OCCUR = true;
        }
        }
        catch ( Exception e)
        {
	         
        }
    }

    /// <summary>
    /// Index -1 never equals CurrentPoll, so after a reset SetOpenEndPollContents always clears the
    /// input.
    /// </summary>
    public static void ResetMangeOrientationChangeText()
    {
        try
        {
        // set these back to null
        PolljoyConstants.CURRENT_OPEND_POLL = -1;
        PolljoyConstants.CURRENT_OPEN_END_TEXT = string.Empty;
        PolljoyConstants.IS_ORIENTATION_CHANGE_OCCUR = false;
        }
        catch ( Exception e)
        {
        }
    }

    public static void PlayCollectSound()
    {
        // The sound source is set together with the clip by the download listener, so a non-null
        // clip means a source was created.
        if (Polljoy.customSound != null)
            {
                Polljoy.customSoundSource.PlayOneShot(Polljoy.customSound, 1f);
            }
    }

    public static void PlayTapSound()
    {
       if (Polljoy.customTapSound != null)
            {
                Polljoy.customTapSoundSource.PlayOneShot(Polljoy.customTapSound, 1f);
            }
    }

    //
    // helpers method for UI transition - keep the reward screen visible for a certain amount of time
    //
    #region ui helpers
    //
    public static IEnumerator WaitForNextAction(float seconds, GameObject go, GameObject overlay)
    {
        // WaitForSeconds runs on scaled time, so a game paused with timeScale 0 would never resume
        // this coroutine; the scale is forced to 1 for the wait and restored afterwards.
        float timescale = Time.timeScale;
        Time.timeScale = 1f;
        yield return new WaitForSeconds(seconds);
        Time.timeScale = timescale;

        // perform action
        if (_rewardThankyouMessageStyle == PJRewardThankyouMessageStyle.PJRewardThankyouMessageStyleChainPolls)
        {
            // In chain style the chosen choice's URL opens after the message, for polls other than
            // type "T".
            if (_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Type.Equals("T") == false)
            {
                // get url from currentPollRequest -> choice -> choiceUrls
                OpenExternelURL(_pjPoll.Polls[_pjPoll.CurrentPoll].PollRequest.Response);
            }
        }

        // remove overlay
        GameObject.Destroy(overlay);

        // removes reward stuff
        GameObject.Destroy(go);

        // use PolljoyUI list to re-activate everything
        EnableUI(polljoyUI, true);

        // After a reward with more polls left, the next poll is shown; after a thank-you message
        // or at the end of the list the view closes. Dismiss callbacks bracket the destroy, and
        // polljoyUI is set to null last so showPoll can build a new view later.
        if (!isThankYouScreen && isMorePollsToShow())
        {
            ShowNextPoll();
        }
        else
        {
            PollWillDismiss();

            // remove the polljoy UI
            GameObject.Destroy(polljoyUI);
            PollDismiss();
            polljoyUI = null;
        }

    }

    private static void LoadCustomSound(string url)
    {
        // Empty URLs start no download; the callback runs after the session response, and sounds
        // arrive asynchronously, so early taps may have no sound.
        if (!url.Equals(string.Empty))
        {
            CheckAndInstansiatAppManager();
            _downloadAudioClipAsyncTask = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER).GetComponent<PJDownloadAudioClipAsyncTask>();
            _downloadAudioClipAsyncTask.SetContents(url);
            _downloadAudioClipAsyncTask.taskListener = new PJCustomSoundListener();
            _downloadAudioClipAsyncTask.executeCall();
        }
    }

    private static void LoadCustomTapSound(string url)
    {
        // Same flow as LoadCustomSound, using the tap-sound task and listener.
        if (!url.Equals(string.Empty))
        {
            CheckAndInstansiatAppManager();
            _downloadTapSoundAsyncTask = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER).GetComponent<PJDownloadTapSoundAsyncTask>();
            _downloadTapSoundAsyncTask.SetContents(url);
            _downloadTapSoundAsyncTask.taskListener = new PJCustomTapSoundListener();
            _downloadTapSoundAsyncTask.executeCall();
        }
    }

    //
    // private inline class for listener
    //
    class PJAsyncTaskListenerAnonymousInnerClassHelper : PJAsyncTaskListener
    {
        public PJAsyncTaskListenerAnonymousInnerClassHelper()
        {
        }

        public void taskCompletedCallback(string response)
        {
            // The response is parsed with MiniJSON into a dictionary and its "status" is compared
            // as a string.
            IDictionary sessionCallResponse = (IDictionary)PolljoyMiniJSON.Json.Deserialize(response);
            string status = sessionCallResponse["status"].ToString();

            if (status.Equals(PolljoyConstants.SUCCESS_RESPONSE))
            {
                IDictionary appBo = (IDictionary)sessionCallResponse["app"];

                PJApp newAppBo = new PJApp(appBo);

                _app = newAppBo;
                // On success the app settings, session id and user id are replaced together, and
                // sound downloads start.
                _sessionId = _app.SessionId;
                _userId = newAppBo.UserId;
				
				// Manage the custom sound url
				if ( _app.CustomSoundUrl.Equals(string.Empty) == false )
				{
					Polljoy.LoadCustomSound( _app.CustomSoundUrl);
				}

                // Manage the tap sound url
                if (_app.CustomTapSoundUrl.Equals(string.Empty) == false)
                {
                    Polljoy.LoadCustomTapSound(_app.CustomTapSoundUrl);
                }

                PJDebug.Log(MethodBase.GetCurrentMethod() + ": " + PolljoyConstants.SESSION_REGISTRATION_SUCCESS, null);
            }
            else
            {
                UnityEngine.Debug.Log(PJResponseStatus.PJSessionRegistrationFail);
                PJDebug.Log(MethodBase.GetCurrentMethod() + ": " + PolljoyConstants.SESSION_REGISTRATION_FAIL, null);
            }

            // Both outcomes release the lock and clear the task; getPoll's wait logic checks
            // whether _startSessionTask is null.
            isSessionCallRunning = false; // Release the lock.
            _startSessionTask = null;  // Destroy the PJAsyncTask
        }

        public void taskFailedCallback(string e)
        {
            // A failed session leaves _sessionId null, so the next getPoll tries again.
            _startSessionTask = null;  // Destroy the PJAsyncTask
            isSessionCallRunning = false; // Release the lock.
        }
		
		
    }

    // this is for loader of image task
    private class PJImageLoaderListener : PJAsyncTaskListener
    {
        public PJImageLoaderListener()
        {
        }

        public void taskCompletedCallback(string response)
        {
            // The cache reports the finished URL, which is removed from the queue; the next head
            // is then started, and the empty queue triggers PollIsReady and possibly showPoll.
            pollImagesToLoad.Remove(response);

            // continue to next one until complete
            if (pollImagesToLoad.Count > 0)
            {
                try
                {
                    textureLoader = WebTextureCache.InstantiateGlobal("WebTextureCache");
                    imageLoader = new PJImageLoaderListener();


                    textureLoader.downLoadImage(pollImagesToLoad[0], imageLoader);
                }
                catch (Exception e)
                {
                }
            }
            else
            {
                // Okay to become visible now to clear the texture queue
                PollIsReady();

                if (_needsAutoShow)
                {
                    showPoll();
                }
            }

        }

        public void taskFailedCallback(string response)
        {
            // something wrong happen, image url problem, remove it
             if (pollImagesToLoad.Contains(response))
             {
                 // A failed image is dropped and the queue continues, so one broken URL does not
                 // stop the poll; the view later falls back to colours or default images.
                 pollImagesToLoad.Remove(response);
             }

            // continue to next one until complete
            if (pollImagesToLoad.Count > 0)
            {
                try
                {
                    textureLoader = WebTextureCache.InstantiateGlobal("WebTextureCache");
                    imageLoader = new PJImageLoaderListener();


                    textureLoader.downLoadImage(pollImagesToLoad[0], imageLoader);
                }
                catch (Exception e)
                {
                }
            }
            else
            {
                // Okay to become visible now to clear the texture queue
                PollIsReady();

                if (_needsAutoShow)
                {
                    showPoll();
                }
            }
        }
    }

    //
    // private inline class for listener
    //
    private class PJAsyncTaskListenerPollListener : PJAsyncTaskListener
    {
        public PJAsyncTaskListenerPollListener()
        {
        }

        public void taskCompletedCallback(string response)
        {
            IDictionary pollResponse = (IDictionary)PolljoyMiniJSON.Json.Deserialize(response);

            // Any status other than PJPollSucceed is passed to the delegate as a PJResponseStatus
            // and the lock is released.
            if (PJUtility.getInt(pollResponse["status"]) != ((int)PJResponseStatus.PJPollSucceed))
            { // failed
                if (_delegate != null)
                {
                    _delegate.PJPollNotAvailable((PJResponseStatus)PJUtility.getInt(pollResponse["status"]));
                }
                isGetPollCallInProcess = false;
            }
            else // success, can proceed to get poll task object
            {
                // Parses the full poll set; a second status inside it decides whether images are
                // loaded.
                _pjPoll = new PolljoyPolls(pollResponse);

                // On success the lock stays held through the image queue and is released in
                // PollIsReady.
                if (_pjPoll.Status == PolljoyConstants.POLL_SUCCESS_RESPONSE)
                {
                    // do load it
                    LoadTextures();
                }
                else
                {
                    isGetPollCallInProcess = false;
                    // show nothing
                }

            }
            // Clearing the field after either branch lets a later getPoll fetch a fresh component.
            _getPollTask = null;  // Destroy the task
        }

        public void taskFailedCallback(string e)
        {
            _getPollTask = null;  // Destroy the task

            isGetPollCallInProcess = false;
        }
    }

    //
    // Listener for Response
    //
    private class PJPollResponseListener : PJAsyncTaskListener
    {
        private PJPoll _poll;

        internal PJPollResponseListener(PJPoll poll)
        {
            // Keeps the answered poll so the delegate receives it when the server confirms.
            _poll = poll;
        }

        public void taskCompletedCallback(string response)
        {
            IDictionary pollResponse = (IDictionary)PolljoyMiniJSON.Json.Deserialize(response);

            // notify when the response is present
            if (pollResponse["response"] != null && _delegate != null)
            {
                // The delegate is told only when the parsed reply contains a non-null "response"
                // entry.
                _delegate.PJPollDidResponded(_poll);
            }
        }

        public void taskFailedCallback(string e)
        {
            // nothing to do presently
        }
    }

    //
    // private inline class for playing sound
    //
    private class PJCustomSoundListener : PJAudioClipAsyncTaskLsitener
    {
        public PJCustomSoundListener()
        {
        }

        public void taskCompletedCallback(AudioClip _audioClip)
        {
            // Each successful download adds another AudioSource to the app manager and stores it
            // with the clip for PlayCollectSound.
            GameObject appManager = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER);

            // You use custom AudioSource to play the sound instead of the default inspector setting(AudioSource )
            Polljoy.customSoundSource = appManager.AddComponent<AudioSource>();
            Polljoy.customSound = _audioClip;
        }

        public void taskFailedCallback(string e)
        {
            // Clearing both makes PlayCollectSound and the button assignments fall back to no
            // reward sound.
            Polljoy.customSound = null;
            Polljoy.customSoundSource = null;
        }
    }

    // same as before just on tap sound
    private class PJCustomTapSoundListener : PJAudioClipAsyncTaskLsitener
    {
        public PJCustomTapSoundListener()
        {
        }

        public void taskCompletedCallback(AudioClip _audioClip)
        {
            GameObject appManager = GameObject.Find(PolljoyConstants.POLLJOY_APP_MANAGER);

            // Same as the reward sound, for the tap clip used by PlayTapSound.
            Polljoy.customTapSoundSource = appManager.AddComponent<AudioSource>();
            Polljoy.customTapSound = _audioClip;
        }

        public void taskFailedCallback(string e)
        {
            // With a null tap clip, UIPlaySound components receive no clip and PlayTapSound does
            // nothing.
            Polljoy.customTapSound = null;
            Polljoy.customTapSoundSource = null;
        }
    }

    //
    // helpers method for overlays
    //

    private static GameObject addOverlay()
    {
        // calculate total size and set overlay
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(UICamera.current.transform, polljoyUI.transform);

        // width information

        float x = bounds.center.x + Screen.width / 2 - bounds.size.x / 2;
        float y = Screen.height - (bounds.center.y + Screen.height / 2 + bounds.size.y / 2);

        // Size of the whole poll UI relative to the current UI camera, used for the blocking
        // collider.
        float width = bounds.size.x;
        float height = bounds.size.y;

        // setup colider, so touch won't pass to other places
        GameObject overlayObj = NGUITools.AddChild(GameObject.Find(PolljoyConstants.POLL_MAIN_PANEL));

        // The overlay sits under the main panel at the UI's position, so its collider covers the
        // view while the message shows.
        overlayObj.transform.localPosition = polljoyUI.transform.localPosition;

        overlayObj.transform.localScale = scaleVisible;

        //Add Box Collider Component
        BoxCollider overlayCollider = overlayObj.AddComponent<BoxCollider>();

        overlayCollider.transform.localScale = new Vector3(width, height, 0);

        // The collider has zero depth and is sized to the measured width and height.
        overlayCollider.size = new Vector3(width, height, 0);

        //Enable
        overlayCollider.enabled = true;

        return overlayObj;
    }

    private static void EnableUI(GameObject go, bool state)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so colliders in
        // deactivated views are not switched.
        foreach (UnityEngine.Collider c in go.GetComponentsInChildren<UnityEngine.Collider>())
        {
            c.enabled = state;
        }
    }

    #endregion
}
