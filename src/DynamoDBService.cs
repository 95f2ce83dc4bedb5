/*
 * The game server's profile and time service. No server is reached: every call answers as when
 * the device is offline, so the profile stays the local one and the server time never arrives.
 */
using System;
using SellaZo.Services;
using UnityEngine;

public static class DynamoDBService
{
    private static readonly UserProfile _myUserProfile = new UserProfile();

    /// <summary>The player's own profile; changes are kept locally until they can be sent.</summary>
    public static UserProfile MyUserProfile
    {
        get { return _myUserProfile; }
    }

    /// <summary>How the last profile load ended; IDLE while none has been made.</summary>
    public static LoadingStatus ProfileStatus { get; private set; }

    /// <summary>Sends MyUserProfile.user_level to the server; offline, nothing is sent.</summary>
    public static void UpdateUserLevel()
    {
        Debug.Log("DynamoDBService.UpdateUserLevel: offline, level " + MyUserProfile.user_level + " not sent");
    }

    /// <summary>Asks the server for its current time; offline, the callback gets FAIL at once.</summary>
    public static void GetServerTime(Action<LoadingStatus, DateTime> callback)
    {
        if (callback != null)
            callback(LoadingStatus.FAIL, DateTime.MinValue);
    }
}
