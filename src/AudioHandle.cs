/*
 * Gives a fighter one AudioSource per SoundData entry and sends play, stop and pause requests to
 * them by SoundIndex. InitAudio must run before any other call. It reads the sound setting once,
 * and when sound is on it builds a Sound wrapper on a new GameObject for each entry. With sound
 * off no wrappers exist and every method returns at once, so turning sound on later has no effect
 * until InitAudio runs again.
 */
using UnityEngine;

public class AudioHandle : MonoBehaviour {

    Sound[] sounds;
    bool isMute;

    public void InitAudio(SoundData[] _soundList) {
        isMute = !DataManager.I.isSoundOn;
        if (isMute)
            return;

        int len = _soundList.Length;
        sounds = new Sound[len];

        for (int i = 0; i < len; i++)
        {
            sounds[i] = new Sound(_soundList[i]);
            GameObject _object = new GameObject(gameObject.name+"_sound_"+i);
            sounds[i].SetSource(_object.AddComponent<AudioSource>());
        }

    }

    /// <summary>
    /// Entry i replaces the data in slot i, so the new list may not be longer than the one passed
    /// to InitAudio; a shorter list leaves the remaining slots on their old data.
    /// </summary>
    public void LoadAudio(SoundData[] _soundList) {

        if (isMute)
            return;

        int len = _soundList.Length;
        for (int i = 0; i < len; i++)
        {
            sounds[i].SetSoundData(_soundList[i]);
        }
    }

    /// <summary>
    /// Searches the slots in order: if two entries share an index only the first plays, and an
    /// index with no entry does nothing.
    /// </summary>
    public void PlaySound(SoundIndex _index)
    {
        if (isMute)
            return;

        int len = sounds.Length;
        for (int i = 0; i < len; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Play();
                return;
            }
        }

    }

    public void StopSound(SoundIndex _index) {

        if (isMute)
            return;

        int len = sounds.Length;
        for (int i = 0; i < len; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Stop();
                return;
            }
        }
    }

    public void StopSoundSmooth(SoundIndex _index)
    {
        if (isMute)
            return;

        int len = sounds.Length;
        for (int i = 0; i < len; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].StopSmooth();
                return;
            }
        }

    }

    public void PauseSound(SoundIndex _index)
    {

        if (isMute)
            return;

        int len = sounds.Length;
        for (int i = 0; i < len; i++)
        {
            sounds[i].Pause();
        }
    }

    public void ResumeSound(SoundIndex _index)
    {

        if (isMute)
            return;

        int len = sounds.Length;
        for (int i = 0; i < len; i++)
        {
            sounds[i].Resume();
        }
    }

}
