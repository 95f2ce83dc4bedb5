/*
 * The game server's profile and time service. No server is reached: profile calls answer as when
 * the device is offline, so the profile stays the local one; the server time is this machine's UTC
 * clock (DeviceClock, which the host's `away` moves on).
 */
using System;
using SellaZo.Services;
using UnityEngine;

public static class DynamoDBService
{
    private static readonly UserProfile _myUserProfile = new UserProfile();

    /// <summary>Longest profile name, status message and contact text the profile takes.</summary>
    public const int MAX_NAME_LIMIT = 20;
    public const int MAX_STATUS_MSG_LIMIT = 150;
    public const int MAX_CONTACT_INFO_LIMIT = 100;

    /// <summary>The player's id on the game's server: the save's device id.</summary>
    public static string UserId
    {
        get { return GameController.Instance.UserDataService.UserData.DeviceId; }
    }

    /// <summary>Raised when a profile load has replaced MyUserProfile's contents.</summary>
    public static event Action OnProfileChanged;

    /// <summary>The player's own profile; changes are kept locally until they can be sent.</summary>
    public static UserProfile MyUserProfile
    {
        get { return _myUserProfile; }
    }

    /// <summary>How the last profile load ended; IDLE while none has been made.</summary>
    public static LoadingStatus ProfileStatus { get; private set; }

    /// <summary>
    /// Loads the player's profile (by Facebook id when given) into MyUserProfile. Offline, the
    /// load fails: ProfileStatus becomes FAIL and the callback gets FAIL with the local profile,
    /// and OnProfileChanged is not raised.
    /// </summary>
    public static void GetUserProfile(Action<LoadingStatus, UserProfile> callback, string facebookId, bool createIfMissing, bool forceReload)
    {
        ProfileStatus = LoadingStatus.FAIL;
        if (callback != null)
            callback(LoadingStatus.FAIL, MyUserProfile);
    }

    /// <summary>
    /// Sends the editable parts of MyUserProfile (name, status message, contact, outfit and pose)
    /// to the server; offline, nothing is sent and the local profile keeps the changes.
    /// </summary>
    public static void UpdateUserProfile()
    {
        Debug.Log("DynamoDBService.UpdateUserProfile: offline, profile of " + MyUserProfile.user_id + " not sent");
    }

    /// <summary>Sends MyUserProfile.user_level to the server; offline, nothing is sent.</summary>
    public static void UpdateUserLevel()
    {
        Debug.Log("DynamoDBService.UpdateUserLevel: offline, level " + MyUserProfile.user_level + " not sent");
    }

    /// <summary>Asks the server for its current time (UTC); the callback gets SUCCESS with it.</summary>
    public static void GetServerTime(Action<LoadingStatus, DateTime> callback)
    {
        if (callback != null)
            callback(LoadingStatus.SUCCESS, DeviceClock.UtcNow);
    }
}
