// Stands in for the device's clock: this machine's clock, which the host's `away SECONDS` moves on
// (time the player spends away from the app). UnbiasedTime and the game server's time stand-in
// read it.
using System;

public static class DeviceClock
{
    /// <summary>How far the device's clock has been moved on past this machine's.</summary>
    public static TimeSpan Offset { get; private set; }

    public static DateTime Now { get { return DateTime.Now + Offset; } }

    public static DateTime UtcNow { get { return DateTime.UtcNow + Offset; } }

    /// <summary>Moves the clock on by the given seconds.</summary>
    public static void MoveOn(double seconds)
    {
        Offset += TimeSpan.FromSeconds(seconds);
    }
}
