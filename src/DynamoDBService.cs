/*
 * The game server's profile and time service: the client of the game's server (through
 * ContestService.ServerPost), which keeps each player's profile by the save's device id; the
 * server time is the device's UTC clock (DeviceClock).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SellaZo.Services;
using UnityEngine;

public static class DynamoDBService
{
    private static readonly UserProfile _myUserProfile = new UserProfile();

    /// <summary>Longest profile name, status message and contact text the profile takes.</summary>
    public const int MAX_NAME_LIMIT = 20;
    public const int MAX_STATUS_MSG_LIMIT = 150;
    public const int MAX_CONTACT_INFO_LIMIT = 100;

    /// <summary>The player's id on the game's server: the device's id, as the save keeps it.</summary>
    public static string UserId
    {
        get { return EvdaFen.SystemInfo.DeviceUniqueIdentifier; }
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
    /// Loads the player's profile from the game's server into MyUserProfile (the server makes it
    /// on first use). On success ProfileStatus and the callback get SUCCESS and OnProfileChanged
    /// is raised; when the server does not answer they get FAIL with the local profile.
    /// </summary>
    public static void GetUserProfile(Action<LoadingStatus, UserProfile> callback, string facebookId, bool createIfMissing, bool forceReload)
    {
        ContestService.ServerPost("profile_get", new Dictionary<string, string> { { "user_id", UserId } }, answer =>
        {
            Hashtable profile = answer as Hashtable;
            if (profile != null)
            {
                Fill(profile);
            }
            ProfileStatus = profile != null ? LoadingStatus.SUCCESS : LoadingStatus.FAIL;
            if (callback != null)
                callback(ProfileStatus, MyUserProfile);
            if (profile != null && OnProfileChanged != null)
                OnProfileChanged();
        });
    }

    /// <summary>Copies the server's profile fields into MyUserProfile.</summary>
    private static void Fill(Hashtable profile)
    {
        _myUserProfile.user_id = (string)profile["user_id"];
        _myUserProfile.user_display_name = profile["name"] as string ?? string.Empty;
        _myUserProfile.status_message = profile["status"] as string ?? string.Empty;
        _myUserProfile.contact_info = profile["contact"] as string ?? string.Empty;
        _myUserProfile.user_level = Convert.ToInt32(profile["level"]).ToString();
        _myUserProfile.club_id = profile["club_id"] as string ?? "none";
    }

    /// <summary>
    /// Sends the editable parts of MyUserProfile (name, status message, contact) and the level to
    /// the server; when it does not answer, the local profile keeps the changes.
    /// </summary>
    public static void UpdateUserProfile()
    {
        ContestService.ServerPost("profile_put", new Dictionary<string, string>
        {
            { "user_id", UserId }, { "name", MyUserProfile.user_display_name }, { "status", MyUserProfile.status_message },
            { "contact", MyUserProfile.contact_info }, { "level", MyUserProfile.user_level },
        }, answer =>
        {
            if (answer == null)
                Debug.Log("DynamoDBService.UpdateUserProfile: no answer, profile of " + MyUserProfile.user_id + " not sent");
        });
    }

    /// <summary>Sends MyUserProfile.user_level to the server with the rest of the profile.</summary>
    public static void UpdateUserLevel()
    {
        UpdateUserProfile();
    }

    /// <summary>Asks the server for its current time (UTC); the callback gets SUCCESS with it.</summary>
    public static void GetServerTime(Action<LoadingStatus, DateTime> callback)
    {
        if (callback != null)
            callback(LoadingStatus.SUCCESS, DeviceClock.UtcNow);
    }
}
