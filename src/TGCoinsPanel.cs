using UnityEngine;

using UnityEngine.UI;

public class TGCoinsPanel : MonoBehaviour {


	// Use this for initialization
	void Start () {
        // The observer is called by the name coinsChanged. The direct call that follows shows the
        // stored count at start.
        NotificationCenter.DefaultCenter.AddObserver(this, "coinsChanged");
        coinsChanged();
	}

    void coinsChanged()
    {
        Text t = GetComponentInChildren<Text>();

        t.text = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0) + string.Empty;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
