using UnityEngine;

/// <summary>
/// Menu sounds and background music; clips are indexed by MenuSoundIndex and MusicIndex.
/// </summary>
public class AudioManager : SingletonMono<AudioManager>
{
    public AudioSource soundSource;
    public AudioSource musicSource;
    public AudioClip[] soundClips;
    public AudioClip[] musicClips;

    public void PlaySound(MenuSoundIndex index)
    {
        Play(soundSource, soundClips[(int)index]);
    }

    public void PlayMusic(MusicIndex index)
    {
        Play(musicSource, musicClips[(int)index]);
    }

    private void Play(AudioSource source, AudioClip clip)
    {
        if (!DataManager.I.isSoundOn)
            return;
        source.clip = clip;
        source.Play();
    }
}
