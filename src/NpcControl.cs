/*
 * Drives a computer-controlled fighter through a state machine. InitFighter wires scene singletons
 * and sibling components, MakeFighter caches transforms and the effect, audio and animation
 * components, and MakeFSM builds one state object per action before loading per-level stats and
 * data into them. Each Update runs the current state's ExcuseState and then its CheckNextState,
 * and states act through ChangeState and the facing and direction helpers here. Outgoing hits go
 * through hitOpponent to the opponent's OnGetHit. Incoming hits are routed by hit type into block,
 * counter or hit-reaction states.
 */
using UnityEngine;

public class NpcControl : BaseCharacter
{
    public NPCIdleState idleState;
    public NPCMoveState moveState;
    public NPCAtkComboState[] atkComboState;
    private int currentAtkIndex;
    public NPCDashState dashState;
    public NPCBlockState blockState;
    public NPCCounterState counterState;
    public NPCChargeEnergyState chargeEnergyState;
    public NPCNormalMoveState normalMoveState;
    public NPCUltimateMoveState ultimateMoveState;
    public NPCSuperMoveState superMoveState;
    public NPCHitNormalState hitNormalState;
    public NPCHitHardState hitHardState;
    public NPCDeadState deadState;
    public NPCWinState winState;

    [HideInInspector]
    public AIControl aiControl;

    /// <summary>
    /// _lvPowerInfo is kept as the per-level table, and PowerUpLevel clamps currentPowerLevel to
    /// its last index.
    /// </summary>
    public override void InitFighter(CharacterInfo[] _lvPowerInfo)
    {
        // In training mode OnGetDame returns early, so this fighter loses no HP.
        trainingMode = SingletonMono<GameManager>.I.gameMode == GameMode.TRANING;
        levelPowerInfo = _lvPowerInfo;
        hub = SingletonMono<InGameGUI>.I.p2Hub;
        aiControl = GetComponent<AIControl>();
        aiControl.InitData();
        // Order matters here: MakeFighter caches the animator and the effect and audio components,
        // and MakeFSM's LoadLevelPower then uses them to swap the animator controller and register
        // hit effects.
        MakeFighter();
        MakeFSM();
    }

    public override void StartFight()
    {
        // currentState is a NullState until now, so this first transition exits a placeholder and
        // enters idle.
        ChangeState(idleState);
    }

    /// all data will be load, range, animation controll, char range,...
    private void MakeFighter()
    {
        // The scene object gets an NPC_ prefix plus the fighter name from the current power data,
        // so a fighter named X becomes NPC_X.
        name = "NPC_" + currentPowerData.fighterName;
        _trans = transform;
        // bodyTrans must be a child named BODY. The facing methods mirror and rotate it rather
        // than the root transform.
        bodyTrans = _trans.Find("BODY");
        // An empty child of BODY at zero offset and unit scale becomes tmpTrans.
        // CalculatorSpawnPosition moves this probe to turn a body-local offset into a world
        // position.
        GameObject _obj = new GameObject();
        _obj.transform.SetParent(bodyTrans);
        _obj.transform.localPosition = Vector3.zero;
        _obj.transform.localScale = Vector3.one;
        tmpTrans = _obj.transform;
        
        effectSpam = GetComponent<FighterEffectSpam>();
        effectSpam.Init();
        audioHandle = GetComponent<AudioHandle>();
        audioHandle.InitAudio(currentPowerData.soundData);
        ghostEffect = GetComponentInChildren<GhostEffect>();
        animator = GetComponent<Animator>();
        moveHandler = GetComponent<FighterMoveController2D>();
    }
    
    private void MakeFSM()
    {
        // Every state receives this fighter. LoadLevelPower must come after all of them exist,
        // because LoadStateData calls LoadData on them.
        idleState = new NPCIdleState(this);
        moveState = new NPCMoveState(this);
        atkComboState = new NPCAtkComboState[6];
        // Only combo indices 0 to 3 are created, matching the loop in LoadStateData; the other
        // slots of the six-entry array stay null.
        for (int i = 0; i < 4; i++)
        {
            atkComboState[i] = new NPCAtkComboState(this, i);
        }
        dashState = new NPCDashState(this);
        blockState = new NPCBlockState(this);
        counterState = new NPCCounterState(this);
        chargeEnergyState = new NPCChargeEnergyState(this);
        normalMoveState = new NPCNormalMoveState(this);
        ultimateMoveState = new NPCUltimateMoveState(this);
        superMoveState = new NPCSuperMoveState(this);
        hitNormalState = new NPCHitNormalState(this);
        hitHardState = new NPCHitHardState(this);
        deadState = new NPCDeadState(this);
        winState = new NPCWinState(this);
        LoadLevelPower();
        // This is set after LoadLevelPower, so the fighter sits in a do-nothing state until
        // StartFight switches to idle.
        currentState = new NullState();


    }

    /// <summary>
    /// Refreshes the listed states from currentPowerData and registers each non-null hit effect
    /// prefab with the effect spawner, so hitOpponent can spawn it later by reference. Block,
    /// charge, hit, dead and win states get no LoadData call here.
    /// </summary>
    private void LoadStateData()
    {
        idleState.LoadData();
        moveState.LoadData();
        for (int i = 0; i < 4; i++)
        {
            atkComboState[i].LoadData();
        }
        dashState.LoadData();
        superMoveState.LoadData();
        counterState.LoadData();
        normalMoveState.LoadData();
        ultimateMoveState.LoadData();
        int count = currentPowerData.hitDataList.Length;
        for (int i = 0; i < count; i++)
        {
            if (currentPowerData.hitDataList[i].hitFx != null)
            {
                effectSpam.AddNewPrefab(currentPowerData.hitDataList[i].hitFx, 1, 10);
            }
        }

    }

    /// <summary>
    /// Initial stat load: KI starts at half its maximum and HP at full, so maxKI 100 gives KI 50.
    /// def is copied as it is.
    /// </summary>
    public void LoadLevelPower()
    {
        ChangeAnimationController(currentPowerData.animatorController);
        maxKI = currentPowerData.maxKI;
        KI = maxKI / 2;
        maxHP = currentPowerData.maxHP;
        HP = maxHP;
        def = currentPowerData.def;
        LoadStateData();
    }

    /// <summary>
    /// Advances one power level. Within the table, the animator reloads only when the controller
    /// name changes and KI keeps its value. HP rises by the gap between the new and previous maxHP:
    /// going from 1000 to 1500 with HP 400 gives HP 900. Past the last level, the index is pulled
    /// back to the last valid one and nothing else changes.
    /// </summary>
    public void PowerUpLevel()
    {
        currentPowerLevel++;
        if (currentPowerLevel < levelPowerInfo.Length)
        {
            if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController))
            {
                ChangeAnimationController(currentPowerData.animatorController);
            }
            maxKI = currentPowerData.maxKI;
            KI = KI;
            maxHP = currentPowerData.maxHP;
            HP += (maxHP - previousPowerData.maxHP); ;
            def = currentPowerData.def;
            LoadStateData();
            audioHandle.LoadAudio(currentPowerData.soundData);
        }
        else
        {
            currentPowerLevel = levelPowerInfo.Length - 1;
        }
    }

    private void ChangeAnimationController(string animatorController)
    {
        // The controller is loaded from a Resources path built from the name, so Hero resolves to
        // Animator/Hero.
        string path = string.Format("Animator/{0}", animatorController);
        RuntimeAnimatorController _animator = (RuntimeAnimatorController)Resources.Load(path);
        animator.runtimeAnimatorController = _animator;
    }

    /// <summary>
    /// Each frame, the state acts first and then decides on a transition, so a state entered in
    /// CheckNextState runs its first ExcuseState on the next frame. AI alert data is cleared after
    /// the state has run.
    /// </summary>
    private void Update()
    {
        currentState.ExcuseState();
        currentState.CheckNextState();
        aiControl.ResetAlertData();
    }


    /// <summary>
    /// Mirrors the body by its x-scale toward the opponent and records isFacingRight, which
    /// GetAtkDirection reads. On the ground the body stays level. In the air it tilts to point at
    /// the opponent. On the left side the vector from the opponent to this fighter is used because
    /// the negative x-scale flips the body's forward axis. With the opponent at (0,0) and this
    /// fighter at (10,10), right becomes (0.71,0.71) and the mirrored body faces (-0.71,-0.71),
    /// toward the opponent.
    /// </summary>
    public void UpdateFacingEnemy()
    {
        Vector3 dir;
        if (_oppenent._trans.position.x > _trans.position.x)
        {
            isFacingRight = true;
            bodyTrans.localScale = new Vector3(1, 1, 1);

            if (moveHandler.isGrounded)
            {
                dir = Vector3.right;
            }
            else
            {
                dir = _oppenent._trans.position - _trans.position;
                dir.Normalize();
            }
        }
        else
        {
            isFacingRight = false;
            bodyTrans.localScale = new Vector3(-1, 1, 1);
            if (moveHandler.isGrounded) {
                dir = Vector3.right;
            }
            else {
                dir = _trans.position - _oppenent._trans.position;
                dir.Normalize();
            }

        }
        bodyTrans.right = dir;
    }

    /// <summary>
    /// Uses the same rules as the airborne case of UpdateFacingEnemy, but applies them even on the
    /// ground and leaves isFacingRight unchanged, so the body tilts straight at the opponent.
    /// </summary>
    public void ForceFacingEnemy()
    {
        Vector3 dir;
        if (_oppenent._trans.position.x > _trans.position.x)
        {
            bodyTrans.localScale = new Vector3(1, 1, 1);
            dir = _oppenent._trans.position - _trans.position;
        }
        else
        {
            bodyTrans.localScale = new Vector3(-1, 1, 1);
            dir = _trans.position - _oppenent._trans.position;
        }
        dir.Normalize();
        bodyTrans.right = dir;
    }

    public void StopFacingEnemy()
    {
        // Clears any tilt. The x-scale mirror set by the facing methods is left as it was.
        bodyTrans.right = Vector3.right;
    }

    public void RecoveryKI()
    {
        // Adds a fixed 5 KI; nothing here caps it at maxKI.
        KI += 5;
    }

    /// <summary>
    /// Does nothing once _isDead is set, which freezes the fighter in its final state. Otherwise
    /// the old state exits before the new one enters, so the new EnterState sees whatever the old
    /// ExitState reset.
    /// </summary>
    public void ChangeState(BasicState nextState)
    {
        if (_isDead) return;
        currentState.ExitState();
        currentState = nextState;
        currentState.EnterState();
    }

    public void SetAtkIndex(int index)
    {
        currentAtkIndex = index;
    }

    /// <summary>
    /// Places the BODY probe at the offset in body space and returns its world position, so the
    /// offset follows the body's mirror and tilt. With the body mirrored and the root unrotated,
    /// offset (2,0,0) lands 2 units to the left of BODY.
    /// </summary>
    public Vector3 CalculatorSpawnPosition(Vector3 offset)
    {
        tmpTrans.localPosition = offset;
        return tmpTrans.position;
    }

    /// <summary>
    /// On the ground, attacks run horizontally along the root's right axis, flipped by
    /// isFacingRight. In the air they aim at the opponent as a unit vector.
    /// </summary>
    public Vector3 GetAtkDirection()
    {
        if (moveHandler.isGrounded)
        {
            if (isFacingRight)
            {
                return _trans.right;
            }
            return -_trans.right;
        }
        return (_oppenent._trans.position - _trans.position).normalized;
    }

    public Vector3 GetSkillDirection()
    {
        // Gives the unit vector toward the opponent. If both fighters share a position, normalized
        // returns a zero vector.
        return (_oppenent._trans.position - _trans.position).normalized;
    }
    public Vector3 GetOpDirection()
    {
        return (_oppenent._trans.position - _trans.position).normalized;
    }

    // Control Method

    public override void hitOpponent(Vector3 position)
    {
        // A super move does not land on an opponent who is mid-combo. The hit is dropped entirely
        // and OnGetHit is not called.
        if (stateID == StateID.SuperMoveStateID && _oppenent.stateID == StateID.AtkComboStateID)
        {
            return;
        }

        // currentHitDataIndex selects the hit data for this strike, and the same data is passed to
        // the opponent at the end.
        HitData _hit = GetHitData(currentHitDataIndex);
        // When the opponent is in an armed counter state and this hit allows counters, no effects
        // play here; the opponent's OnGetHit performs the counter.
        if (_oppenent.canCounterAtk && _oppenent.stateID == StateID.CounterStateID && _hit.canCounter)
        {
            //it will be counter ok
        }
        else
        {
            // A blocked hit that cannot break guard tells the current state it struck a block, not
            // the opponent. Block sparks and sound play only for combo attacks.
            if (_oppenent.stateID == StateID.BlockStateID && !_hit.canBreakBlock)
            {
                AtkReloadParam data = new AtkReloadParam(false, true);
                currentState.ReloadState(data);
                if (stateID == StateID.AtkComboStateID)
                {
                    effectSpam.SpawnBlockFX(position);
                    audioHandle.PlaySound(SoundIndex.HIT_3);
                }
            }
            else
            {
                // On a landed hit, the hit effect spawns 10 units toward the opponent and the hit
                // sound plays, and a combo state is told it connected.
                if (_hit.hitFx != null)
                {
                    Transform _fx = effectSpam.SpawnPrefab(_hit.hitFx);
                    _fx.position = position + GetOpDirection() * 10; // offset direction to face char
                }
                audioHandle.PlaySound(_hit.hitSound);
                if (stateID == StateID.AtkComboStateID)
                {
                    AtkReloadParam data = new AtkReloadParam(true, false);
                    currentState.ReloadState(data);
                }
            }

        }
        // SUPER_ATK_PUSH reloads the current state with no parameter, whatever the block or
        // counter outcome above.
        if (currentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH)
        {
            currentState.ReloadState(null);
        }
        // The opponent always receives the hit unless the early return above fired.
        _oppenent.OnGetHit(_hit, position);
    }

    private void OnGetDame(int dame)
    {
        if (trainingMode) return;
        // HP has no lower bound here.
        HP -= dame;
    }

    public override void OnWin()
    {
        ChangeState(winState);
    }

    /// <summary>
    /// In survival mode with enemies left, the GUI brings on the next enemy instead of ending the
    /// battle. Otherwise the opponent wins, and the battle and fight GUI are ended with true.
    /// </summary>
    public override void OnDead()
    {
        //show_EndGameGUI
        if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && !SingletonMono<GameManager>.I.CheckEndSurvivalMode())
        {
            SingletonMono<InGameGUI>.I.ActShowNewEnemy();
        }
        else
        {
            _oppenent.OnWin();
            SingletonMono<InGameManager>.I.BattleEnd(true);
            SingletonMono<InGameGUI>.I.ActEndFight(true);
        }

        // ChangeState ignores every request while _isDead is true, so the dead state is entered
        // before base.OnDead runs.
        ChangeState(deadState);
        base.OnDead();
    }

    public override void OnGetHit(HitData hit, Vector3 position)
    {
        // A hit type other than Normal, Hard or Broken triggers no reaction. Any hit with a
        // direction still shakes the camera, even a blocked or countered one.
        if (hit.hitType == HitType.Normal)
        {
            OnGetNormalHit(hit,position);
        }
        else if (hit.hitType == HitType.Hard)
        {
            OnGetHardHit(hit, position);
        }
        else if (hit.hitType == HitType.Broken)
        {
            OnGetBrokenHit(hit, position);
        }
        if (hit.hitDirection != HitDirection.None)
        {
            SingletonMono<CameraFxHandle>.I.ShakeShort();
        }
    }

    private void OnGetNormalHit(HitData hit, Vector3 position)
    {
        // Priority for a normal hit: a block absorbs it with no damage, and an armed counter sends
        // this fighter's COUNTER hit data back. An ongoing normal hit reaction restarts in place.
        // Anything else takes damage and enters the normal hit state.
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)
        {
            // The counter strike is sent with position zero, and its effect is placed 1 unit from
            // the impact point toward the opponent.
            HitData counter = GetHitData(HitDataIndexName.COUNTER);
            _oppenent.OnGetHit(counter, Vector3.zero);
            currentState.ReloadState(null);
            if (counter.hitFx != null)
            {
                Transform _fx = effectSpam.SpawnPrefab(counter.hitFx);
                _fx.position = position + GetOpDirection(); 
            }
        }
        else if (currentState.ID == StateID.HitNormalStateID)
        {
            OnGetDame(hit.dame);
            // hitData is set before reloading or entering so that the reaction state reads this
            // hit's data.
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else
        {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }

    private void OnGetHardHit(HitData hit, Vector3 position)
    {
        // Same priority as a normal hit, except the counter spawns no effect and the reaction
        // state is the hard one.
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)
        {
            HitData counter = GetHitData(HitDataIndexName.COUNTER);
            _oppenent.OnGetHit(counter, Vector3.zero);
            currentState.ReloadState(null);
        }
        else if (currentState.ID == StateID.HitHardStateID)
        {
            OnGetDame(hit.dame);
            hitHardState.hitData = hit;
            hitHardState.ReloadState(null);
        }
        else
        {
            OnGetDame(hit.dame);
            hitHardState.hitData = hit;
            ChangeState(hitHardState);
        }
    }

    private void OnGetBrokenHit(HitData hit, Vector3 position)
    {
        // Broken hits skip the block and counter checks, so they always deal damage and use the
        // normal reaction state.
        if (currentState.ID == StateID.HitNormalStateID)
        {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else
        {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }

    public override void AlertAI(StateID stateID)
    {
        aiControl.Alert(stateID);
    }

    public override void AlertUltimateMove()
    {
        aiControl.AlertUltimateMove();
    }

    public bool IsMaxKi()
    {
        // True only when KI exactly equals maxKI.
        return KI == maxKI;
    }

    public override void OnPause()
    {
        // Only the looping KI charge sound is paused, and only it is resumed in OnResume.
        audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
    }

    public override void OnResume()
    {
        audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
    }
}
