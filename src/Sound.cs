/*
 * Copies one SoundData's clip, loop, volume and pitch onto an AudioSource; SetSource has to come
 * before any other call, since each of them uses the source.
 */
using UnityEngine;

// One entry of AudioHandle: a SoundData played through its own AudioSource.
public class Sound
{
    public SoundData soundData;
    AudioSource source;

    public Sound(SoundData data)
    {
        soundData = data;
    }

    public void SetSource(AudioSource _source)
    {
        source = _source;
        SetSoundData(soundData);
    }

    /// <summary>
    /// Also swaps in new data later; the settings go onto the same source.
    /// </summary>
    public void SetSoundData(SoundData data)
    {
        soundData = data;
        source.clip = data.clip;
        source.loop = data.isLoop;
        source.volume = data.volume;
        source.pitch = data.pitch;
    }

    public void Play()
    {
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }

    public void StopSmooth()
    {
        source.Stop();
    }

    public void Pause()
    {
        source.Pause();
    }

    public void Resume()
    {
        source.UnPause();
    }
}
