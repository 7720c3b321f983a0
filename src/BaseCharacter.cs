using UnityEngine;

/// <summary>
/// Base of PlayerControl and NpcControl: the fighter's parts, its level data, HP and KI, and the
/// melee contact that the attack clips' animation events call.
/// </summary>
public abstract class BaseCharacter : MonoBehaviour
{
    public Transform _trans, bodyTrans, tmpTrans;
    public FighterEffectSpam effectSpam;
    public AudioHandle audioHandle;
    public GhostEffect ghostEffect;
    public Animator animator;
    public FighterMoveController2D moveHandler;
    public HubInfo hub;
    public bool trainingMode;

    public CharacterInfo[] levelPowerInfo;
    public int currentPowerLevel;
    public float maxKI, maxHP;
    public int def;

    public bool _isDead;
    public bool isFacingRight;
    public BaseCharacter _oppenent;
    public BasicState currentState;
    public bool canCounterAtk, canBeDashAtk;

    // Set on the prefab: the opponent's hurtbox layer and the reach of a melee strike.
    public LayerMask opMask;
    public float atkRange;
    public HitDataIndexName currentHitDataIndex;

    float _ki, _hp;

    public CharacterInfo currentPowerData { get { return levelPowerInfo[currentPowerLevel]; } }
    public CharacterInfo previousPowerData { get { return levelPowerInfo[currentPowerLevel - 1]; } }
    public bool isMaxPowerLevel { get { return currentPowerLevel >= levelPowerInfo.Length - 1; } }
    public bool _isPause { get { return Time.timeScale == 0; } }
    public bool isDead { get { return _isDead; } }
    public StateID stateID { get { return currentState.ID; } }

    // No cap here: the states compare with maxKI before adding, so KI can pass it by one gain.
    public float KI
    {
        get { return _ki; }
        set
        {
            _ki = value;
            hub.SetKI(_ki, maxKI);
        }
    }

    public float HP
    {
        get { return _hp; }
        set
        {
            _hp = value;
            hub.SetHP(_hp, maxHP);
            if (_hp <= 0 && !_isDead)
            {
                OnDead();
            }
        }
    }

    public HitData GetHitData(HitDataIndexName index)
    {
        return System.Array.Find(currentPowerData.hitDataList, h => h.index == index);
    }

    public void PlaySound(SoundIndex index)
    {
        audioHandle.PlaySound(index);
    }

    public void PlayAnimation(string anim)
    {
        animator.Play(anim);
    }

    /// <summary>
    /// Animation event of the attack clips. The strike lands when the opponent's hurtbox overlaps
    /// the reach of atkRange in the opponent's direction, even when the fighters stand together.
    /// </summary>
    public void AtkEvent(string hitDataIndexName)
    {
        currentHitDataIndex = (HitDataIndexName)System.Enum.Parse(typeof(HitDataIndexName), hitDataIndexName);
        Vector2 dir = (_oppenent._trans.position - _trans.position).normalized;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        foreach (RaycastHit2D hit in Physics2D.BoxCastAll((Vector2)_trans.position + dir * atkRange / 2, new Vector2(atkRange, 1), angle, Vector2.zero, 0, opMask))
        {
            HitboxArea hitbox = hit.collider.GetComponent<HitboxArea>();
            if (hitbox != null && hitbox.parent == _oppenent)
            {
                hitOpponent(hit.point);
                return;
            }
        }
    }

    public abstract void InitFighter(CharacterInfo[] _lvPowerInfo);
    public abstract void StartFight();
    public abstract void hitOpponent(Vector3 position);
    public abstract void OnWin();
    public abstract void OnGetHit(HitData hit, Vector3 position);
    public abstract void OnPause();
    public abstract void OnResume();

    // Overrides enter their dead state first: from here on ChangeState ignores every request.
    public virtual void OnDead()
    {
        _isDead = true;
    }

    public virtual void AlertAI(StateID stateID) { }
    public virtual void AlertUltimateMove() { }
}
