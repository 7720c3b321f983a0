/*
 * Serializable data types that character assets and the Inspector use to describe sounds, hits,
 * moves and spawned effects, plus the SoundIndex enum that names each sound. AudioHandle finds a
 * fighter's sound by comparing SoundIndex values with the soundIndex of its SoundData entries, and
 * attack, hit and guard data carry a SoundIndex to request one.
 */
using UnityEngine;

/// <summary>
/// Unity stores enum fields as their integer value, so inserting or reordering members shifts what
/// existing assets refer to; new members belong at the end.
/// </summary>
public enum SoundIndex {
    /// <summary>
    /// NONE is value 0, the default for a SoundIndex field that was never set.
    /// </summary>
    NONE,

    //ATK1 - ATK3
    ATTACK1,
    ATTACK2,
    ATTACK3,

    //Hit - GUARD - Block
    HURT,
    GUARD,
    BLOCK,
    COUNTER,

    //Kamehame
    CRAZY_ATTACK,

    //Common HIT sound Light - hight
    HIT_LIGHT,
    HIT_MEDIUM,
    HIT_HIGHT,
    HIT_ULTIMATE,

    //Move Sound
    DASH,
    KI_CHARGE_START,
    KI_CHARGE_LOOP,
    TELEPORT,
    JUMP,
    LANDING,
    LOW_HP,

    //NEW Sound
    FOOT_STEP,
    HIT_3,
    TRANSFORM,
    NORMAL_SKILL,
    FINAL_SKILL_CHARGE,
    FINAL_SKILL_LAUNCH,
    GROUND_SMASH
}

[System.Serializable]
public class GuardStateData
{
    public SoundIndex hitSound;
    public Transform hitPrefab;

}

[System.Serializable]
public class CounterStateData
{
    public float spd;
    public float moveTime;
    public float friction;
    public float endTime;
    public float counterTime;

    /// <summary>
    /// Arrays let one counter spawn several projectiles and effects.
    /// </summary>
    public Projectile[] projectile;
    public ParticleEffect[] particleFx;


}

[System.Serializable]
public class DashStateData
{
    public float waitTime;
    public float changeTime;
    public float endTime;
    public float kiCost;
}

[System.Serializable]
public class HitData {

    public HitDataIndexName index;
    public HitType hitType;
    public HitDirection hitDirection;
    public int dame;
    public Transform hitFx;
    public SoundIndex hitSound;
    public float pushForce;
    public float friction;
    public float stunTime;
    public float moveTime;
    public bool canCounter;
    public bool canBreakBlock;
   
}

[System.Serializable]
public class NormalMoveData {

    public Projectile projectile;
    public ParticleEffect particleFx;
    public float endTime;
    public float kiCost;
}

[System.Serializable]
public class Projectile{

    public Transform prefab;
    public float timeCreate;
    public Vector3 offset;
    public bool isAutoDestroy;

}

[System.Serializable]
public class SoundData {

    public SoundIndex soundIndex;
    public AudioClip clip;
    public bool isLoop;
	/// <summary>
	/// Range limits only the Inspector slider; code can still assign values outside 0 to 1.
	/// </summary>
	[Range(0,1)]
	public float volume = 0.7f;
    [Range(0.5f,1.5f)]
	public float pitch = 1f;

}

[System.Serializable]
public class SuperMoveData{
    public SoundIndex pushSound;
    public SoundIndex atkSound;
    public float moveTime;
    public float endMoveTime;
    public float endAtkTime;
    public float spdMax;
    public float friction;

}

[System.Serializable]
public class UltimateMoveData
{
    public Projectile projectile;

    public ParticleEffect[] prepareFx;
    public ParticleEffect[] auraFx;


    public float endTime;
    public float chargeEnergyTime;
    public float pushSpeed;
    public float kiCost;
}

[System.Serializable]
public class ChargeEnergyData {
    public float recoverySpd;
    public float waitTime;
    public float tranformTime;
}

[System.Serializable]
public class ParticleEffect {
    public Transform prefab;
    public float timeCreate;
    public Vector3 offset;
    public bool isAutoDestroy;
}

[System.Serializable]
public class CommonParticleEffect {

    public Transform prefab;
    public Vector3 offset;
}
