/*
 * Converts between Unix epoch seconds and UTC DateTime values held as whole seconds in an int.
 */
using UnityEngine;

public static class DateTimeUtils
{
    public static readonly System.DateTime Epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    public static System.DateTime SinceEpoch(int seconds)
    {
        return Epoch.AddSeconds(seconds);
    }

    public static int SecondsSinceEpoch(this System.DateTime date)
    {
        System.TimeSpan diff = date.ToUniversalTime() - Epoch;
        // The cast truncates toward zero, so 1.9 seconds past the epoch gives 1.
        return (int)diff.TotalSeconds;
    }
}
