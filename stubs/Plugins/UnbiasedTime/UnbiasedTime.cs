// Stands in for the UnbiasedTime plug-in (a clock the player cannot move by changing the device
// time). With no native clock here the offset stays 0, so Now() is the device time (DeviceClock).
using System;

public class UnbiasedTime
{
    private static readonly UnbiasedTime instance = new UnbiasedTime();
    public static UnbiasedTime Instance { get { return instance; } }

    /// <summary>Seconds the device clock is ahead of the unbiased clock.</summary>
    public long timeOffset = 0;

    public DateTime Now()
    {
        return DeviceClock.Now.AddSeconds(-timeOffset);
    }

    /// <summary>The same clock; the flag chooses nothing here, where there is no native clock.</summary>
    public DateTime Now(bool flag)
    {
        return Now();
    }
}
