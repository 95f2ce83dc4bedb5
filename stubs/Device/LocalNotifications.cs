// Stands in for the device's local notification service: no notification is shown; each one the
// app schedules is recorded, with when it would fire, one a line in local_notifications.txt in the
// data folder, until the app cancels them all.
using System;
using System.IO;
using UnityEngine;

public static class LocalNotifications
{
    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "local_notifications.txt"); }
    }

    /// <summary>Schedules a notification with this text to fire at the given local time.</summary>
    public static void Schedule(DateTime fireDate, string text)
    {
        File.AppendAllText(FilePath, fireDate.ToString("yyyy-MM-dd HH:mm:ss") + "," + text + "\n");
    }

    /// <summary>Cancels every notification the app has scheduled.</summary>
    public static void CancelAll()
    {
        File.Delete(FilePath);
    }
}
