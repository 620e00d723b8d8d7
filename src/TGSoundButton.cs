/*
 * A sound toggle button that stores the sound-off flag in PlayerPrefs. When sound is off it dims
 * its image to alpha 0.6, then asks the game controller to reapply its audio settings.
 */
using UnityEngine;

using UnityEngine.UI;

public class TGSoundButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
        SoundSettingChanged();
	}
	
	public void SoundSettingChanged()
    {
        int b = PlayerPrefs.GetInt (TGLogicManager.USER_SOUND_OFF, 0);

        Color c = new Color(1, 1, 1, 1);

        // Any stored value other than 1, including the default 0, leaves the button fully opaque.
        if (b != 1)
        {
            GetComponent<Image>().color = c;
        }
        else
        {
            c.a = 0.6f;
            GetComponent<Image>().color = c;
        }

        // Start also calls this method, so the saved setting is applied when the button loads.
        TGGameController.GetInstance().UpdateSoundAndMusic();
    }

    public void ButtonTapped()
    {
        int soundSetting = PlayerPrefs.GetInt (TGLogicManager.USER_SOUND_OFF, 0);

        if (soundSetting != 1)
        {
            soundSetting = 1;
        }
        else
        {
            soundSetting = 0;
        }

        // The stored value flips between 0 and 1, and the refresh reads it back.
        PlayerPrefs.SetInt (TGLogicManager.USER_SOUND_OFF, soundSetting);

        SoundSettingChanged();
    }
}
