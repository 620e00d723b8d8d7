// Stand-in for the Umeng analytics SDK: events and payments are logged, nothing is sent.
// Written here from the game's calls, not the maker's code.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("[umeng] event " + eventId);
        }
    }

    public static class GA
    {
        public enum PaySource
        {
            AppStore
        }

        public static void Pay(double cash, PaySource source, string item, int amount, double price)
        {
            Debug.Log("[umeng] pay " + cash + " via " + source + " for " + amount + " x " + item + " (" + price + ")");
        }
    }
}
