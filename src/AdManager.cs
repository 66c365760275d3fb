/*
 * Shows Unity Ads video placements and tells GameManager when a rewarded or extra-life video
 * finishes. Each Show method checks that its placement is ready, silences sound and freezes game
 * time, and passes a callback that restores them when the video ends. A frame timer counts how
 * long play has run since the last ad, and IsItTime reports when it passes 90 seconds.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Advances with scaled time, so it stands still while an ad has time frozen.
    /// </summary>
    float timer;
    const float TIME = 90;

    public void ShowRewardedAd() {
        if (Advertisement.IsReady("rewardedVideo")) {
            // Keeps 45% of the elapsed time instead of clearing it, e.g. 100 s becomes 45 s, so
            // IsItTime turns true again after another 45 s.
            timer *= 0.45f;
            SetSoundAndPause(false);
            var options = new ShowOptions { resultCallback = HandleShowResultRewarded };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public bool IsRewardedAdReady() {
        if (Advertisement.IsReady("rewardedVideo")) {
            return true;
        } else {
            return false;
        }
    }

    public void ShowSkippableAd() {
        if (Advertisement.IsReady("video")) {
            timer = 0;
            SetSoundAndPause(false);
            var options = new ShowOptions { resultCallback = HandleShowResultSkippable };
            Advertisement.Show("video", options);
        }
    }

    public bool IsSkippableAdReady() {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the video is only suppressed once the
        // key has been stored as 1.
        bool removeAds = PlayerPrefs.GetInt("AdsRemoved") == 1;
        if (Advertisement.IsReady("video") && !removeAds) {
            return true;
        } else {
            return false;
        }
    }

    public bool IsExtraLifeAdReady() {
        if (Advertisement.IsReady("extralifevideo")) {
            return true;
        } else {
            return false;
        }
    }

    public void ShowExtraLifeAd() {
        if (Advertisement.IsReady("extralifevideo")) {
            timer *= 0.45f;
            SetSoundAndPause(false);
            var options = new ShowOptions { resultCallback = HandleShowResultExtra };
            Advertisement.Show("extralifevideo", options);
        }
    }

    void HandleShowResultSkippable(ShowResult result) {
        // Restores sound and time whatever the result, since a skipped or failed video must still
        // unpause the game.
        SetSoundAndPause(true);
    }

    void HandleShowResultRewarded(ShowResult result) {
        if (result == ShowResult.Finished) {
            //give the player the prize
            FindObjectOfType<GameManager>().GiveRewardForAds();
        }
        SetSoundAndPause(true);
    }

    void HandleShowResultExtra(ShowResult result) {
        if (result == ShowResult.Finished) {
            FindObjectOfType<GameManager>().ContinueWithExtraLifeSuccessful();
        }
        SetSoundAndPause(true);
    }

    void SetSoundAndPause(bool enabled)
    {
        SoundManager soundManager = FindObjectOfType<SoundManager>();
        soundManager.Mute(0, enabled);
        soundManager.Mute(1, true);
        // A time scale of 0 stops scaled time, which also halts the timer in Update until the
        // callback sets it back to 1.
        Time.timeScale = enabled ? 1 : 0;
    }

    void Update() {
        timer += Time.deltaTime;
    }

    public bool IsItTime() {
        return timer > TIME;
    }
}
