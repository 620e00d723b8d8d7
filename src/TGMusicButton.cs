/*
 * A music toggle button that stores the music-off flag in PlayerPrefs. When music is off it dims
 * its own image to alpha 0.6, then asks the game controller to reapply its audio settings.
 */
using UnityEngine;

using UnityEngine.UI;

public class TGMusicButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
        MusicSettingChanged();
	}
	
	public void MusicSettingChanged()
    {
        int b = PlayerPrefs.GetInt (TGLogicManager.USER_MUSIC_OFF, 0);

        Color c = new Color(1, 1, 1, 1);

        // Any stored value other than 1, including the default 0, means music is on.
        if (b != 1)
        {
            GetComponent<Image>().color = c;
        }
        else
        {
            c.a = 0.6f;
            GetComponent<Image>().color = c;
        }

        // Start also calls this method, so the saved setting takes effect as soon as the button
        // loads.
        TGGameController.GetInstance().UpdateSoundAndMusic();
    }
    


    public void ButtonTapped()
    {
        int musicSetting = PlayerPrefs.GetInt (TGLogicManager.USER_MUSIC_OFF, 0);

        if (musicSetting != 1)
        {
            musicSetting = 1;
        }
        else
        {
            musicSetting = 0;
        }

        // The value flips between 0 and 1, and the refresh reads it back from PlayerPrefs.
        PlayerPrefs.SetInt (TGLogicManager.USER_MUSIC_OFF, musicSetting);

        MusicSettingChanged();
    }
}
