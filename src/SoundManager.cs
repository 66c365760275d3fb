/*
 * Plays game audio through three sources: one-shot effects on soundPlayer, a restartable looping
 * clip on loopPlayer, and music on musicPlayer. Callers pick effects by SoundType or by index into
 * numbers. The burn loop keeps playing until StopLoopSound is called. Pitch and mute settings are
 * applied per source, and Start keeps this object alive across scene loads.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public AudioSource musicPlayer;
    public AudioSource soundPlayer;
    public AudioSource loopPlayer;
    public AudioClip buttonClick, burn, jumpSlow, headFly, wrong;
    public AudioClip[] jumps, numbers;

    //Deletes other instances of SoundManager so only one survives scene loads
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        SoundManager[] managers = GameObject.FindObjectsOfType<SoundManager>();
        if (managers.Length > 1)
            Destroy(this.gameObject);
    }

    public void PlaySound(SoundType soundType)
    {
        if (soundType == SoundType.BUTTON_CLICK)
            soundPlayer.PlayOneShot(buttonClick);
        else if (soundType == SoundType.JUMP)
            PlayRandom(jumps);
        else if (soundType == SoundType.JUMP_SLOW)
            soundPlayer.PlayOneShot(jumpSlow);
        else if (soundType == SoundType.BURN)
        {
            // Assigning the clip replaces whatever loop was set and restarts it from the
            // beginning.
            loopPlayer.clip = burn;
            loopPlayer.Play();
        }
        else if (soundType == SoundType.HEAD_FLY)
            soundPlayer.PlayOneShot(headFly);
        else if (soundType == SoundType.WRONG)
            soundPlayer.PlayOneShot(wrong);
    }

    public void PlayNumberSound(int index)
    {
        // The index must lie within the numbers array.
        soundPlayer.PlayOneShot(numbers[index]);
    }

    //Plays random sound from pool of sounds
    private void PlayRandom(AudioClip[] clips)
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1;
        // the pool must not be empty.
        int index = Random.Range(0, clips.Length);
        soundPlayer.PlayOneShot(clips[index]);
    }

    public void StopLoopSound()
    {
        loopPlayer.Stop();
    }

    public void SetPitch(float pitch)
    {
        // loopPlayer is left out, so the burn loop keeps its own pitch.
        soundPlayer.pitch = pitch;
        musicPlayer.pitch = pitch;
    }

    public void Mute(int playerType, bool enabled)
    {
        // Type 0 covers both effect sources, one-shot and loop, and any other value means music;
        // enabled true unmutes.
        if(playerType == 0)
        {
            soundPlayer.mute = !enabled; loopPlayer.mute = !enabled;
        }
        else
            musicPlayer.mute = !enabled;
    }
}
