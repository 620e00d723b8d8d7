// Stand-in for the UniRate rate-this-app plugin: opening the store page is logged and events are
// counted. Written here from the game's calls, not the maker's code.
using UnityEngine;

public class UniRate
{
    static UniRate instance;

    public static UniRate Instance
    {
        get
        {
            if (instance == null) instance = new UniRate();
            return instance;
        }
    }

    // Test hooks: how often the store page opened and how many events were logged.
    public int RatePageOpenCount;
    public int EventCount;

    public void OpenRatePage()
    {
        RatePageOpenCount++;
        Debug.Log("[rate] store page opens");
    }

    public void LogEvent(bool canPrompt)
    {
        EventCount++;
        Debug.Log("[rate] event " + EventCount + " logged");
    }

    /// <summary>Test hook: starts over with a fresh Instance.</summary>
    public static void Reset()
    {
        instance = null;
    }
}
