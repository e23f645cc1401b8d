/*
 * On start, sets the main camera to a 5:3 aspect and targets 60 fps. It then shows a banner ad,
 * passing false inside a game scene with a MapData<Map> instance and true elsewhere.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    void Start()
    {
        ApplySettings();
    }

    private void ApplySettings()
    {
        Camera.main.aspect = 5f / 3f;
        Application.targetFrameRate = 60;

        if(MapData<Map>.instance != null)
        {
            if(AdsControl.instance != null)
                AdsControl.instance.Show(AdsType.Banner, false);
        }
        else
        {
            if(AdsControl.instance != null)
                AdsControl.instance.Show(AdsType.Banner,true);
        }
        
    }
}
