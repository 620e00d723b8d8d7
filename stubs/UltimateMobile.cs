// Stand-in for Stan's Assets Ultimate Mobile (game service sign-in and leaderboards, share sheet,
// in-app billing): nothing leaves the machine. Sign-in is connected and keeps submitted scores in
// memory; sharing is logged; billing lists no products and answers every purchase unpaid.
// Written here from the game's calls, not the maker's code.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One lazily made instance of T per run; Reset() drops it so the next is fresh.</summary>
public class SA_Singleton<T> where T : new()
{
    static T current;
    static bool made;

    public static T instance
    {
        get
        {
            if (!made)
            {
                current = new T();
                made = true;
            }
            return current;
        }
    }

    public static void Reset()
    {
        current = default(T);
        made = false;
    }
}

public enum UM_ConnectionState
{
    UNDEFINED,
    CONNECTING,
    CONNECTED,
    DISCONNECTED
}

public class UM_GameServiceManager
{
    readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

    // Signed in unless a test says otherwise (the spelling is the one the game uses).
    public UM_ConnectionState ConnectionSate { get; set; } = UM_ConnectionState.CONNECTED;

    public void SubmitScore(string leaderboardId, long score)
    {
        List<long> scores;
        if (!boards.TryGetValue(leaderboardId, out scores)) boards[leaderboardId] = scores = new List<long>();
        scores.Add(score);
        Debug.Log("[leaderboard] score " + score + " submitted to " + leaderboardId);
    }

    /// <summary>Test hook: the scores submitted to a board, oldest first (a copy).</summary>
    public List<long> GetSubmittedScores(string leaderboardId)
    {
        List<long> scores;
        return boards.TryGetValue(leaderboardId, out scores) ? new List<long>(scores) : new List<long>();
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        List<long> scores = GetSubmittedScores(leaderboardId);
        scores.Sort((a, b) => b.CompareTo(a));
        Debug.Log("[leaderboard] showing " + leaderboardId + ": " + (scores.Count == 0 ? "no scores" : string.Join(", ", scores)));
    }
}

public static class UM_ShareUtility
{
    // Test hook: what the last share would have sent.
    public static string LastCaption, LastMessage;

    public static void ShareMedia(string caption, string message)
    {
        LastCaption = caption;
        LastMessage = message;
        Debug.Log("[share] " + caption + ": " + message);
    }
}

public class UM_InAppProduct
{
    public string id;
    public string LocalizedPrice;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager
{
    // Called with the answer of every Purchase.
    public static Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    readonly HashSet<string> bought = new HashSet<string>();

    /// <summary>Answers at once, unpaid: a failed result for a product with that id.</summary>
    public void Purchase(string productId)
    {
        UM_PurchaseResult result = new UM_PurchaseResult { isSuccess = false, product = new UM_InAppProduct { id = productId } };
        Debug.Log("[billing] purchase of " + productId + " failed: not paid");
        if (OnPurchaseFlowFinishedAction != null) OnPurchaseFlowFinishedAction(result);
    }

    public bool IsProductPurchased(string productId)
    {
        bool owned = bought.Contains(productId);
        Debug.Log("[billing] " + productId + (owned ? " is owned" : " is not owned"));
        return owned;
    }

    /// <summary>Test hook: records productId as bought earlier, for restore.</summary>
    public void MarkPurchased(string productId)
    {
        bought.Add(productId);
    }

    /// <summary>The store lists no products, so always null.</summary>
    public UM_InAppProduct GetProductById(string productId)
    {
        return null;
    }
}
