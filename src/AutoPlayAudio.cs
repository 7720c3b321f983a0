/*
 * On spawn, plays its clip unless the match is muted, then despawns after the longer of lifeTime
 * and the clip's length.
 */
using UnityEngine;
using PathologicalGames;

public class AutoPlayAudio : MonoBehaviour {

    public AudioSource source;
    public float lifeTime;

    void OnSpawned(SpawnPool pool)
    {  
        if(!InGameManager.I.isMute)
            source.Play();

        if (lifeTime < source.clip.length)
        {
            pool.Despawn(transform, source.clip.length);
        }
        else { 
            pool.Despawn(transform, lifeTime);
        }
    }

}
