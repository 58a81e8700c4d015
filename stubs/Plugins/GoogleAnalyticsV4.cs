// Stand-in for the Google Analytics for Unity plugin (GoogleAnalyticsV4): the LogEvent forms the
// game calls. No hit is sent anywhere; each event is written to the log.
using UnityEngine;

public class GoogleAnalyticsV4
{
    // In the game the plugin's component sits in the first scene and sets this in its Awake; there
    // are no scene assets here, so the tracker is there from the start.
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 0)
    {
        Debug.Log("GoogleAnalyticsV4 event: category=\"" + eventCategory + "\" action=\"" + eventAction +
                  "\" label=\"" + eventLabel + "\" value=" + value);
    }
}
