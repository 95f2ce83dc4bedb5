// Stands in for the parts of the Polljoy in-game poll SDK that the game's copy (Polljoy.cs,
// Poll.cs, PJUtility.cs, PollSelectScript.cs and the Poll*UIManager files under src/) does not
// hold: PolljoyCore, PolljoyConstants, PJDebug, PJApp, ChoiceUrlsBO, the status and style enums,
// PJUserType, the PJ* task components and their listeners, WebTextureCache, QuestionUIManger,
// PolljoyOrientationChangeManger and PolljoyMiniJSON. PJPoll, PolljoyPolls and PolljoyDelegate
// are typed with src's Poll, so they sit in src/. The session, poll and answer requests go to the
// poll server at the SDK's endpoint through the local server stand-in (stubs/Server/PollServer.cs;
// offline they fail); image and sound downloads fail (the poll shows without them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public enum PJResponseStatus { PJPollSucceed = 0, PJNoPollFound = 1, PJSessionRegistrationFail = 2 }

public enum PJRewardThankyouMessageStyle
{
    PJRewardThankyouMessageStyleMessage,
    PJRewardThankyouMessageStylePopup,
    PJRewardThankyouMessageStyleChainPolls,
}

public static class PJUserType
{
    public const string PJPayUser = "Pay";
    public const string PJNonPayUser = "Non-Pay";
}

public static class PJDebug
{
    public static bool PJDEBUG_MODE = false;

    public static void Log(object message, UnityEngine.Object context = null)
    {
        if (PJDEBUG_MODE) Debug.Log(message);
    }
}

public static class PolljoyConstants
{
    public const string SUCCESS_RESPONSE = "0";
    public const string POLL_SUCCESS_RESPONSE = "0";
    public const string SESSION_REGISTRATION_SUCCESS = "Session registration succeeded";
    public const string SESSION_REGISTRATION_FAIL = "Session registration failed";
    public const string POLL_IS_READY = "Poll is ready";

    // Poll types as the server names them.
    public const string IS_IMAGE_POLL = "I";
    public const string IS_MULTIPLE_CHOICE = "M";

    public const int SCREEN_16_BY_9 = 1;
    public const int SCREEN_3_BY_2 = 2;
    public const int SCREEN_4_BY_3 = 3;

    // PlayerPrefs keys.
    public const string POLL_RESOLUTION_KEY = "PolljoyResolution";
    public const string POLL_RESOLUTION_RATIO32LAND = "PolljoyRatio32Land";
    public const string POLL_RESOLUTION_RATIO32POTRYRAIT = "PolljoyRatio32Portrait";
    public const string POLL_RESOLUTION_RATIO43LAND = "PolljoyRatio43Land";
    public const string POLL_RESOLUTION_RATIO43POTRYRAIT = "PolljoyRatio43Portrait";

    // Names of the SDK's objects and of the parts of its poll view.
    public const string POLLJOY_APP_MANAGER = "PolljoyAppManager";
    public const string POLLJOY_APP_UI_MANAGER_16X9 = "PolljoyUI_16x9";
    public const string POLLJOY_APP_UI_MANAGER_3X2 = "PolljoyUI_3x2";
    public const string POLLJOY_APP_UI_MANAGER_4X3 = "PolljoyUI_4x3";
    public const string POLL_MAIN_PANEL = "PollMainPanel";
    public const string POLL_BG = "PollBackground";
    public const string POLL_OVERLAY = "PollOverlay";
    public const string POLL_TEXTURE = "PollTexture";
    public const string POLL_QUESTION = "PollQuestion";
    public const string POLL_QUESTION_VIEW = "PollQuestionView";
    public const string POLL_OPEN_RESPONSE = "PollOpenResponse";
    public const string POLL_SUBMIT_BUTTON = "PollSubmitButton";
    public const string POLL_SUBMIT_BUTTON_SUBMIT = "PollSubmitButtonSubmit";
    public const string POLL_CLOSE_BUTTON = "PollCloseButton";
    public const string POLL_CLOSE_BUTTON_COLOR = "PollCloseButtonColor";
    public const string POLL_CLOSE_BUTTON_TEXTURE = "PollCloseButtonTexture";
    public const string POLL_MC_BUTTON_PREFIX = "PollMCButton";
    public const string POLL_MC_LABEL_PREFIX = "PollMCLabel";
    public const string POLL_MC_OPTION_PREFIX = "PollMCOption";
    public const string POLL_IMAGEPOLL_TEXTURE = "PollImagePollTexture";
    public const string POLL_IMAGEPOLL_MAIN_TEXTURE = "PollImagePollMainTexture";
    public const string POLL_IMAGEPOLL_CONFIRM_BUTTON = "PollImagePollConfirmButton";
    public const string POLL_REWARD_VIEW = "PollRewardView";
    public const string POLL_REWARD_BUTTON = "PollRewardButton";
    public const string POLL_EARN_VIEW = "PollEarnView";
    public const string POLL_EARN_VIEW_EARN_LABEL = "PollEarnViewEarnLabel";
    public const string POLL_COLLECT_EARN_VIEW = "PollCollectEarnView";
    public const string POLL_COLLECT_EARN_COUNT = "PollCollectEarnCount";
    public const string POLL_COLLECT_REWARD_BUTTON = "PollCollectRewardButton";
    public const string POLL_DEFAULT_REWARD_ICON = "PollDefaultRewardIcon";
    public const string POLL_THANKS_BUTTON_LABEL = "PollThanksButtonLabel";
    public const string POLL_EMPTY_MESSAGE = "PollEmptyMessage";

    // Open-ended text kept across an orientation change; -1 means none.
    public static int CURRENT_OPEND_POLL = -1;
    public static string CURRENT_OPEN_END_TEXT = string.Empty;
    public static bool IS_ORIENTATION_CHANGE_OCCUR = false;
}

/// <summary>Device facts and the session counters the SDK keeps in PlayerPrefs.</summary>
public static class PolljoyCore
{
    const string DeviceIdKey = "PolljoyDeviceId";
    const string SessionKey = "PolljoySession";
    const string InstallTimeKey = "PolljoyInstallTime";

    public static string DeviceModel { get { return Environment.OSVersion.Platform.ToString(); } }

    public static string AppVersion
    {
        get
        {
            var entry = System.Reflection.Assembly.GetEntryAssembly();
            return entry != null ? entry.GetName().Version.ToString() : "0";
        }
    }

    public static string GetDevicePlatForm() { return Environment.OSVersion.Platform.ToString(); }

    public static string GetOSVersion() { return Environment.OSVersion.VersionString; }

    public static string getDeviceId()
    {
        var id = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
        if (id.Length == 0)
        {
            id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(DeviceIdKey, id);
        }
        return id;
    }

    public static int getCurrentSession() { return PlayerPrefs.GetInt(SessionKey, 1); }

    public static int getNewSession()
    {
        int session = getCurrentSession() + 1;
        PlayerPrefs.SetInt(SessionKey, session);
        return session;
    }

    /// <summary>Seconds since the first call on this device.</summary>
    public static int getTimeSinceInstall()
    {
        long now = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
        var stored = PlayerPrefs.GetString(InstallTimeKey, string.Empty);
        long installed;
        if (!long.TryParse(stored, out installed))
        {
            installed = now;
            PlayerPrefs.SetString(InstallTimeKey, installed.ToString(CultureInfo.InvariantCulture));
        }
        return (int)(now - installed);
    }
}

/// <summary>The app's poll settings from a session reply; keys are the property names.</summary>
public class PJApp
{
    private readonly IDictionary data;

    public PJApp(IDictionary app) { data = app ?? new Hashtable(); }

    private string Text(string key) { var v = data[key]; return v == null ? string.Empty : v.ToString(); }
    private int Number(string key) { int n; return int.TryParse(Text(key), NumberStyles.Any, CultureInfo.InvariantCulture, out n) ? n : 0; }

    public string SessionId { get { return Text("SessionId"); } }
    public string UserId { get { return Text("UserId"); } }
    public string DefaultImageUrl { get { return Text("DefaultImageUrl"); } }
    public string RewardImageUrl { get { return Text("RewardImageUrl"); } }
    public string CloseButtonImageUrl { get { return Text("CloseButtonImageUrl"); } }
    public string CustomSoundUrl { get { return Text("CustomSoundUrl"); } }
    public string CustomTapSoundUrl { get { return Text("CustomTapSoundUrl"); } }
    public string BackgroundColor { get { return Text("BackgroundColor"); } }
    public string BorderColor { get { return Text("BorderColor"); } }
    public string ButtonColor { get { return Text("ButtonColor"); } }
    public string ButtonFontColor { get { return Text("ButtonFontColor"); } }
    public string FontColor { get { return Text("FontColor"); } }
    public string BorderWidth { get { return Text("BorderWidth"); } }
    public int BackgroundAlpha { get { return Number("BackgroundAlpha"); } }
    public int OverlayAlpha { get { return Number("OverlayAlpha"); } }
    public int CloseButtonLocation { get { return Number("CloseButtonLocation"); } }
    public int CloseButtonOffsetX { get { return Number("CloseButtonOffsetX"); } }
    public int CloseButtonOffsetY { get { return Number("CloseButtonOffsetY"); } }
    public string ButtonImageUrl_16x9_P { get { return Text("ButtonImageUrl_16x9_P"); } }
    public string ButtonImageUrl_3x2_P { get { return Text("ButtonImageUrl_3x2_P"); } }
    public string ButtonImageUrl_4x3_P { get { return Text("ButtonImageUrl_4x3_P"); } }
    public string BorderImageUrl_16x9_P { get { return Text("BorderImageUrl_16x9_P"); } }
    public string BorderImageUrl_3x2_P { get { return Text("BorderImageUrl_3x2_P"); } }
    public string BorderImageUrl_4x3_P { get { return Text("BorderImageUrl_4x3_P"); } }
}

/// <summary>The link a choice opens.</summary>
public class ChoiceUrlsBO
{
    public string Android = string.Empty;
}

/// <summary>The links of a poll's choices, in choice order.</summary>
public class PJChoiceUrls
{
    public List<ChoiceUrlsBO> ChoicesUrls = new List<ChoiceUrlsBO>();
}

public interface PJAsyncTaskListener
{
    void taskCompletedCallback(string response);
    void taskFailedCallback(string e);
}

public interface PJAudioClipAsyncTaskLsitener
{
    void taskFailedCallback(string e);
}

/// <summary>Base of the SDK's request components: a call answers its listener on the next frame.</summary>
public abstract class PJAsyncTask : MonoBehaviour
{
    public const string APIEndpoint = "https://api.polljoy.com/2.2/poll/";

    public PJAsyncTaskListener taskListener;

    /// <summary>Posts the fields to the poll server; its reply (or the failure) answers the listener. Returns the reply.</summary>
    protected string Post(string path, Dictionary<string, string> fields)
    {
        var body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? string.Empty)));
        var reply = Server.LocalServer.Send("POST", new Uri(APIEndpoint + path), System.Text.Encoding.UTF8.GetBytes(body));
        var text = reply == null || !reply.IsSuccess ? null : System.Text.Encoding.UTF8.GetString(reply.Data);
        Answer(text != null, text ?? "Polljoy server not reachable");
        return text;
    }

    protected void Answer(bool completed, string text)
    {
        var listener = taskListener;
        StartCoroutine(AnswerNextFrame(listener, completed, text));
    }

    private IEnumerator AnswerNextFrame(PJAsyncTaskListener listener, bool completed, string text)
    {
        yield return null;
        if (listener == null) yield break;
        if (completed) listener.taskCompletedCallback(text);
        else listener.taskFailedCallback(text);
    }
}

public class PJStartSessionTask : PJAsyncTask
{
    internal static bool Running;
    /// <summary>The session the last registration got.</summary>
    internal static string SessionId;

    public string appId;
    public string deviceId;
    public string deviceModel;
    public string osVersion;

    /// <summary>Registers a session with the poll server.</summary>
    public void executeCall()
    {
        Running = true;
        var reply = Post("registerSession", new Dictionary<string, string> { { "appId", appId }, { "deviceId", deviceId }, { "deviceModel", deviceModel }, { "osVersion", osVersion } });
        var app = (MiniJSON.jsonDecode(reply ?? string.Empty) as IDictionary)?["app"] as IDictionary;
        SessionId = app == null ? null : app["SessionId"] as string;
        StartCoroutine(Ended());
    }

    private IEnumerator Ended()
    {
        yield return null;
        Running = false;
    }
}

public class PJGetPollAsyncTask : PJAsyncTask
{
    private Dictionary<string, string> fields;

    public void SetContents(string sessionId, string deviceId, string deviceModel, string devicePlatform, string deviceOS,
        string appVersion, int level, int session, int timeSinceInstall, string userType, string tags)
    {
        fields = new Dictionary<string, string>
        {
            { "sessionId", sessionId }, { "deviceId", deviceId }, { "deviceModel", deviceModel }, { "platform", devicePlatform },
            { "osVersion", deviceOS }, { "appVersion", appVersion }, { "level", level.ToString(CultureInfo.InvariantCulture) },
            { "session", session.ToString(CultureInfo.InvariantCulture) }, { "timeSinceInstall", timeSinceInstall.ToString(CultureInfo.InvariantCulture) },
            { "userType", userType }, { "tags", tags },
        };
    }

    /// <summary>Asks the poll server for the player's polls.</summary>
    public void executeCall()
    {
        Post("smartget", fields);
    }

    /// <summary>Sends the request once the running session call has ended, in the session it registered.</summary>
    public void WaitForSessionRegistration()
    {
        StartCoroutine(AfterSession());
    }

    private IEnumerator AfterSession()
    {
        while (PJStartSessionTask.Running) yield return null;
        if (fields != null && string.IsNullOrEmpty(fields["sessionId"])) fields["sessionId"] = PJStartSessionTask.SessionId;
        executeCall();
    }
}

public class PJPollResponseTask : PJAsyncTask
{
    private Dictionary<string, string> fields;
    private string token;

    public void SetContents(string sessionId, string deviceId, string pollToken, string response)
    {
        token = pollToken;
        fields = new Dictionary<string, string> { { "sessionId", sessionId }, { "deviceId", deviceId }, { "response", response } };
    }

    /// <summary>Sends the player's answer to the poll server.</summary>
    public void executeCall()
    {
        Post("response/" + Uri.EscapeDataString(token ?? string.Empty), fields);
    }
}

public class PJDownloadAudioClipAsyncTask : MonoBehaviour
{
    public PJAudioClipAsyncTaskLsitener taskListener;
    private string url;

    public void SetContents(string url) { this.url = url; }

    /// <summary>No download here: the sound is reported as failed.</summary>
    public void executeCall()
    {
        if (taskListener != null) taskListener.taskFailedCallback("Cannot download " + url);
    }
}

public class PJDownloadTapSoundAsyncTask : PJDownloadAudioClipAsyncTask
{
}

/// <summary>Keeps downloaded poll images by URL; nothing can be downloaded here.</summary>
public class WebTextureCache : MonoBehaviour
{
    private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

    /// <summary>The one cache object with that name, made on first use and kept across scenes.</summary>
    public static WebTextureCache InstantiateGlobal(string name)
    {
        var go = GameObject.Find(name);
        if (go == null)
        {
            go = new GameObject(name);
            DontDestroyOnLoad(go);
        }
        var cache = go.GetComponent<WebTextureCache>();
        return cache != null ? cache : go.AddComponent<WebTextureCache>();
    }

    public void downLoadImage(string url, PJAsyncTaskListener listener)
    {
        if (listener != null) listener.taskFailedCallback(url);
    }

    public Texture GetTexture(string url)
    {
        Texture texture;
        return url != null && textures.TryGetValue(url, out texture) ? texture : null;
    }

    public void UnloadAllTexture()
    {
        textures.Clear();
    }
}

/// <summary>A poll view part: its label, its flat background and its image.</summary>
public class QuestionUIManger : MonoBehaviour
{
    public GameObject Label;
    public GameObject Slice_Sprite;
    public GameObject Image_Texture;

    /// <summary>Shows the image when the part has one, else the flat background.</summary>
    public void isButtonImageURL(bool hasImage)
    {
        if (Image_Texture != null) Image_Texture.SetActive(hasImage);
        if (Slice_Sprite != null) Slice_Sprite.SetActive(!hasImage);
    }
}

/// <summary>The poll view's portrait and landscape layouts.</summary>
public class PolljoyOrientationChangeManger : MonoBehaviour
{
    public GameObject portrait;
    public GameObject lanscape;
    public string lastOrientation;
}

namespace PolljoyMiniJSON
{
    public static class Json
    {
        /// <summary>Objects as IDictionary (Hashtable), arrays as ArrayList; null for text that is not JSON.</summary>
        public static object Deserialize(string json)
        {
            return MiniJSON.jsonDecode(json);
        }
    }
}
