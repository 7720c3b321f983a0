/*
 * Returns each pooled effect to its pool lifeTime seconds after it spawns.
 */
using UnityEngine;
using PathologicalGames;

public class AutoDestroyFX : MonoBehaviour {

    public float lifeTime = 1f;

    void OnSpawned(SpawnPool pool)
    {
        pool.Despawn(transform, lifeTime);
    }
}
