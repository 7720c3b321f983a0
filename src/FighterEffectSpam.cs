/*
 * Spawns and despawns a fighter's visual effects through the shared "InGameEffect" pool and plays
 * the sounds that go with some of them. Init must run first: it fetches the audio handle, uses the
 * first child transform as the anchor, adds a helper point under it for offset math, and registers
 * each effect prefab with the pool. Auras are kept in objectSpawn so that a later hide call can
 * return them; the one-shot effects are not tracked here.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

[System.Serializable]
public class FighterEffectItem
{
    public Transform prefab;
    public Vector3 offset;
}

public class FighterEffectSpam : MonoBehaviour {

    private Transform _trans;
    private Transform _tmpTrans;
    private AudioHandle audioHandle;

    [Header("Shost Prefabs Object")]
    public Transform ghostPrefab;

    [Header("Aura Prefabs Object")]
    public FighterEffectItem auraPrefab;
    public FighterEffectItem chargeKiGround1Prefab;
    public FighterEffectItem chargeKiGround2Prefab;

    [Header("Tranform Aura Prefabs Object")]
    public FighterEffectItem tranformAuraPrefab;

    [Header("Super Aura Object")]
    public FighterEffectItem superAuraFx;

    [Header("Move Prefabs Object")]
    public FighterEffectItem jumpFXPrefab;
    public FighterEffectItem moveFXPrefab;
    public FighterEffectItem smokeFXPrefab;

    [Header("Hit Prefabs Object")]
    public FighterEffectItem groundSmash;
    public FighterEffectItem blockFxPrefab;

    SpawnPool effectPool;
    /// <summary>
    /// Holds both the charge aura and the transform aura; either hide call despawns every entry,
    /// including those the other method spawned.
    /// </summary>
    List<Transform> objectSpawn;

    public void Init() {
        objectSpawn = new List<Transform>();
        audioHandle = GetComponent<AudioHandle>();
        // The anchor must be the first child; both position helpers and the super aura work
        // relative to it.
        _trans = transform.GetChild(0);

        // Helper transform whose local position is overwritten for each offset lookup, so its
        // world position follows the anchor's rotation and scale.
        GameObject _effPoint = new GameObject("SpamEffPoint");
        _effPoint.transform.SetParent(this._trans);
        _effPoint.transform.localPosition = Vector3.zero;
        _effPoint.transform.localScale = Vector3.one;
        _tmpTrans = _effPoint.transform;

        effectPool = PoolManager.Pools["InGameEffect"];
        AddPoolPrefab(ghostPrefab,10,30);
        AddPoolPrefab(auraPrefab.prefab);
        AddPoolPrefab(tranformAuraPrefab.prefab);
        AddPoolPrefab(chargeKiGround1Prefab.prefab);
        AddPoolPrefab(chargeKiGround2Prefab.prefab);
        AddPoolPrefab(jumpFXPrefab.prefab,1,5);
        AddPoolPrefab(smokeFXPrefab.prefab, 1, 20);
        AddPoolPrefab(moveFXPrefab.prefab, 1, 20);
        AddPoolPrefab(groundSmash.prefab);
        AddPoolPrefab(blockFxPrefab.prefab,1,10);
    }

    public void AddNewPrefab(Transform prefab,int preloadAmount = 1, int limitAmount = 1) {
        AddPoolPrefab(prefab,preloadAmount,limitAmount);
    }

    /// <summary>
    /// The pool is shared and keyed by prefab name, so a prefab that is already added, even by
    /// another fighter, keeps its first preload amount. With cullDespawned set to false, despawned
    /// instances are kept for reuse instead of being trimmed.
    /// </summary>
    void AddPoolPrefab(Transform prefab,int preloadAmount = 1,int limitAmount = 1) {
        if (!effectPool.prefabPools.ContainsKey(prefab.name))
        {
            PrefabPool pool = new PrefabPool(prefab);
            pool.preloadAmount = preloadAmount;
            pool.cullDespawned = false;
            effectPool.CreatePrefabPool(pool);
        }
    }

    public Transform SpawnPrefab(Transform prefab) {
        return effectPool.Spawn(prefab);
    }

    public void DespawnPrefab(Transform prefab) {
        effectPool.Despawn(prefab);
    }

    public void Despawn(Transform prefab, float time)
    {
        effectPool.Despawn(prefab, time);
    }

    public void DespawnPrefabs(List<Transform> prefabs) {
        for (int len = prefabs.Count, i = 0; i < len; i++)
        {
            effectPool.Despawn(prefabs[i]);
        }
    }

    public void ShowAuraTranform(bool isShow, Color auraColor) {
        if (isShow)
        {
            Transform newPrefab = effectPool.Spawn(tranformAuraPrefab.prefab);
            newPrefab.GetComponent<SpriteRenderer>().color = auraColor;
            newPrefab.position = CalculatorSpawnPosition2(tranformAuraPrefab.offset);
            objectSpawn.Add(newPrefab);
        }
        else {
            for (int len = objectSpawn.Count, i = 0; i < len; i++)
            {
                effectPool.Despawn(objectSpawn[i]);
            }
            objectSpawn.Clear();
        }
    }

    /// <summary>
    /// Showing plays the start sound and the looping charge sound, spawns the aura tinted with
    /// auraColor and, on the ground, two ground effects. Hiding fades out only the loop sound.
    /// </summary>
    public void ShowAura(bool isShow, bool isOnGround, Color auraColor) {
        if (isShow)
        {
            audioHandle.PlaySound(SoundIndex.KI_CHARGE_START);
            audioHandle.PlaySound(SoundIndex.KI_CHARGE_LOOP);

            Transform newPrefab = effectPool.Spawn(auraPrefab.prefab);
            newPrefab.GetComponent<SpriteRenderer>().color = auraColor;
            newPrefab.position = CalculatorSpawnPosition2(auraPrefab.offset);
            objectSpawn.Add(newPrefab);

            if (isOnGround)
            {
                Transform newPrefab1 = effectPool.Spawn(chargeKiGround1Prefab.prefab);
                newPrefab1.position = CalculatorSpawnPosition(chargeKiGround1Prefab.offset);
                objectSpawn.Add(newPrefab1);

                Transform newPrefab2 = effectPool.Spawn(chargeKiGround2Prefab.prefab);
                newPrefab2.position = CalculatorSpawnPosition(chargeKiGround2Prefab.offset);
                objectSpawn.Add(newPrefab2);
            }
        }
        else
        {
            audioHandle.StopSoundSmooth(SoundIndex.KI_CHARGE_LOOP);

            for (int len = objectSpawn.Count, i = 0; i < len; i++)
            {
                effectPool.Despawn(objectSpawn[i]);
            }
            objectSpawn.Clear();
        }
    }

    public void SpawnJumpFX() {
        audioHandle.PlaySound(SoundIndex.JUMP);

        Transform newPrefab = effectPool.Spawn(jumpFXPrefab.prefab);
        newPrefab.position = CalculatorSpawnPosition(jumpFXPrefab.offset);
    }

    public void SpawnMoveFX(bool isFlip)
    {
        Transform newPrefab = effectPool.Spawn(moveFXPrefab.prefab);
        newPrefab.position = CalculatorSpawnPosition(moveFXPrefab.offset);
        newPrefab.GetComponent<SpriteRenderer>().flipX = isFlip;
    }

    public void SpawnSmokeFX() {
        Transform newPrefab = effectPool.Spawn(smokeFXPrefab.prefab);
        newPrefab.position = CalculatorSpawnPosition(smokeFXPrefab.offset);
    }

    public void SpawnGroundSmashFX() {
        Transform newPrefab = effectPool.Spawn(groundSmash.prefab);
        newPrefab.position = CalculatorSpawnPosition2(groundSmash.offset);
    }

    public void SpawnBlockFX(Vector3 position)
    {
        Transform newPrefab = effectPool.Spawn(blockFxPrefab.prefab);
        newPrefab.position = position;      
    }

    public void ActiveSuperAuraFX() {
        // Instantiated rather than pooled, and parented to the anchor so it follows the fighter.
        GameObject obj = Instantiate(superAuraFx.prefab.gameObject);
        // The return value is not used: the call is made because it moves _tmpTrans to the offset,
        // and the next two lines copy that position and rotation.
        CalculatorSpawnPosition(superAuraFx.offset);
        obj.transform.position = _tmpTrans.position;
        obj.transform.rotation = _tmpTrans.rotation;
        obj.transform.SetParent(_trans);
    }




    //Hàm tính toán vị trí hiệu ứng spam ra
    public Vector3 CalculatorSpawnPosition(Vector3 offset)
    {
        // The offset is in the anchor's local space: with an unrotated anchor at x = 5 and
        // localScale x of -1, offset (1, 0, 0) gives x = 4.
        _tmpTrans.localPosition = offset;
        return _tmpTrans.position;
    }

    public Vector3 CalculatorSpawnPosition2(Vector3 offset) {
        // The offset is in world space, so rotation and scale are ignored: an anchor at x = 5 with
        // offset (1, 0, 0) always gives x = 6.
        return _trans.position + offset;
    }
}
