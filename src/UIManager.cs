/*
 * Shows the music and sound effect toggle icons from saved preferences and reapplies the sound
 * settings through AdsControl.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIManager : Singleton<UIManager, MonoBehaviour>
{

    public Image bgm;
    public Image sfx;
    public GameObject selection;
    public Sprite bgmOn;
    public Sprite bgmOff;
    public Sprite sfxOn;
    public Sprite sfxOff;

    [HideInInspector]
    public string playMode;
    // Use this for initialization
    void Start()
    {
        // In level design mode the icon refresh is skipped.
        if (MapData<Map>.instance != null && MapData<Map>.instance.LevelDesign)
            return;
        UpdateBGM();
        UpdateSFX();
    }

    public void UpdateBGM()
    {
        // A missing "bgm" key defaults to 1, so music shows as on until it is turned off.
        bgm.sprite = PlayerPrefs.GetInt("bgm", 1) == 1 ? bgmOn : bgmOff;
        Singleton<AdsControl, AdsControl>.instance.ApplySound();
    }

    public void UpdateSFX()
    {
        sfx.sprite = PlayerPrefs.GetInt("sfx", 1) == 1 ? sfxOn : sfxOff;
        Singleton<AdsControl, AdsControl>.instance.ApplySound();
    }
}
