/*
 * Gathers the game's audio sources and clips, link strings, mode backgrounds and ad unit ids on a
 * Singleton subclass that only the Menu scene builds. Start applies the saved mute prefs, loops
 * the music and requests a rewarded video. PlaySoundFX plays each effect once on the second
 * source. Show creates, shows or hides a banner, or shows an interstitial or rewarded video if one
 * has loaded and then asks for a fresh one.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsControl : Singleton<AdsControl, AdsControl>
{
    public AudioSource music;
    public AudioSource sound;
    public AudioClip buttonFX;
    public AudioClip objFX;
    public AudioClip coinFX;
    public AudioClip wrongFX;
    public AudioClip loseFX;
    public AudioClip winFX;
    public AudioClip starFX;

    public string rateLink;
    public string topLink;
    public string botLink;

    public Sprite backgroundArcade;
    public Sprite backgroundClassic;
    public Sprite backgroundEndless;

    public string bannerId;
    public string interstitialId;
    public string rewardId;

    BannerView banner;
    InterstitialAd interstitial;

    // Awake belongs to Singleton, so the music starts here.
    void Start()
    {
        ApplySound();
        music.loop = true;
        music.Play();
        RequestReward();
    }

    public void PlaySoundFX(AudioClip clip)
    {
        sound.PlayOneShot(clip);
    }

    /// <summary>
    /// A missing pref counts as on; a 0 mutes that source.
    /// </summary>
    public void ApplySound()
    {
        music.mute = PlayerPrefs.GetInt("bgm", 1) == 0;
        sound.mute = PlayerPrefs.GetInt("sfx", 1) == 0;
    }

    /// <summary>
    /// Each ad is requested on its first use, so Show works before this object's Start.
    /// </summary>
    public void Show(AdsType type, bool show)
    {
        switch (type)
        {
            case AdsType.Banner:
                if (banner == null)
                {
                    banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
                    banner.LoadAd(new AdRequest.Builder().Build());
                }
                if (show) banner.Show();
                else banner.Hide();
                break;
            case AdsType.Interstitial:
                if (interstitial == null) RequestInterstitial();
                // Shows the interstitial only if it has already loaded, then always replaces it
                // with a new request, whether or not one was shown.
                if (interstitial.IsLoaded()) interstitial.Show();
                RequestInterstitial();
                break;
            case AdsType.Reward:
                // A rewarded video plays only if it has loaded, and a new one is requested after
                // every call.
                if (RewardBasedVideoAd.Instance.IsLoaded()) RewardBasedVideoAd.Instance.Show();
                RequestReward();
                break;
        }
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    void RequestReward()
    {
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), rewardId);
    }
}
