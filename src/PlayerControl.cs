/*
 * Input-driven fighter built on BaseCharacter. InitFighter must run first: MakeFighter gathers
 * components, then MakeFSM creates the state objects and loads level stats, leaving a NullState
 * until StartFight enters idle. Each unpaused frame polls input, runs the current state and lets
 * it pick the next one. ChangeState reports every new state to the opponent's AI. Incoming hits
 * are routed by hit type into block, counter or hit-reaction handling, and PowerUpLevel moves to
 * the next stats entry.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerControl : BaseCharacter {
	[HideInInspector] public InputManager inputCtr;
	public PlayerIdleState idleState;
	public PlayerMoveState moveState;
	public PlayerAtkComboState[] atkComboState;
	public PlayerDashState dashState;
	public PlayerBlockState blockState;
	public PlayerCounterState counterState;
	public PlayerChargeEnergyState chargeEnergyState;
	public PlayerNormalMoveState normalMoveState;
	public PlayerUltimateMoveState ultimateMoveState;
	public PlayerSuperMoveState superMoveState;
	public PlayerHitNormalState hitNormalState;
	public PlayerHitHardState hitHardState;
	public PlayerDeadState deadState;
	public PlayerWinState winState;
	#region FIGHTER
	public override void InitFighter(CharacterInfo[] _lvPowerInfo) {
		// When trainingMode is set, OnGetDame later ignores all damage.
		trainingMode = SingletonMono<GameManager>.I.gameMode == GameMode.TRANING;
		levelPowerInfo = _lvPowerInfo;
		hub = SingletonMono<InGameGUI>.I.p1Hub;
		// The order matters: MakeFSM loads stats, which need the animator, effectSpam and
		// audioHandle that MakeFighter sets up.
		MakeFighter();
		MakeFSM();
	}

	public override void StartFight ()
	{
		ChangeState(idleState);
	}

	// tao nhan vat
	void MakeFighter() {
		name = "Player_" + this.currentPowerData.fighterName;
		_trans = transform;
		bodyTrans = _trans.Find("BODY");

		// An empty child of the body serves as a reusable probe for CalculatorSpawnPosition.
		GameObject _tmp = new GameObject();
		_tmp.transform.SetParent(bodyTrans);
		_tmp.transform.localPosition = Vector3.zero;
		_tmp.transform.localScale = Vector3.one;
		tmpTrans = _tmp.transform;

		effectSpam = GetComponent<FighterEffectSpam>();
		effectSpam.Init();

		audioHandle = GetComponent<AudioHandle>();
		audioHandle.InitAudio(currentPowerData.soundData);

		ghostEffect = GetComponentInChildren<GhostEffect>();

		animator = GetComponent<Animator>();
		moveHandler = GetComponent<FighterMoveController2D>();
		inputCtr = new InputManager();
	}

	void MakeFSM() {
		idleState  = new PlayerIdleState(this);
		moveState  = new PlayerMoveState(this);
		atkComboState = new PlayerAtkComboState[6];
		for (int i = 0; i < 4; i++)
		{
			this.atkComboState[i] = new PlayerAtkComboState(this, i);
		}
		dashState  = new PlayerDashState(this);
		blockState = new PlayerBlockState(this);
		counterState = new PlayerCounterState(this);

		chargeEnergyState = new PlayerChargeEnergyState(this); 
		normalMoveState = new PlayerNormalMoveState(this);
		ultimateMoveState = new PlayerUltimateMoveState(this);
		superMoveState = new PlayerSuperMoveState(this);
		
		hitNormalState = new PlayerHitNormalState(this);
		hitHardState = new PlayerHitHardState(this);
		deadState = new PlayerDeadState(this);
		winState = new PlayerWinState(this);

		LoadLevelPower();
		// currentState is set after loading so that StartFight's ChangeState has a state to exit.
		currentState = new NullState();
	}

	// load data cho cac trang thai 
	void LoadStateData() {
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
		// Each hit effect prefab is registered with effectSpam so that hits and skills can spawn
		// it later.
		for (int i = 0,max = currentPowerData.hitDataList.Length; i < max; i++)
		{
			if(currentPowerData.hitDataList[i].hitFx != null)
			{
				effectSpam.AddNewPrefab(currentPowerData.hitDataList[i].hitFx, 1, 10);
			}
		}
   }
	
	public void LoadLevelPower (){
		ChangeAnimationController(currentPowerData.animatorController);
		maxKI = currentPowerData.maxKI;
		// KI starts at half, e.g. maxKI 100 gives 50. HP starts full unless survival mode carries
		// over a positive HP.
		this.KI = maxKI / 2;
		maxHP = currentPowerData.maxHP;
		this.HP = maxHP;
		if(SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && SingletonMono<GameManager>.I.currentHP > 0 )
		{
			this.HP = SingletonMono<GameManager>.I.currentHP;
		}
		def = currentPowerData.def;
		LoadStateData();
	}

	public void PowerUpLevel () {
		currentPowerLevel++;
		if (currentPowerLevel < levelPowerInfo.Length) {
			// The controller is swapped only when the new level names a different one.
			if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController)) {
				ChangeAnimationController(currentPowerData.animatorController);
			}
			maxKI = currentPowerData.maxKI;
			maxHP = currentPowerData.maxHP;
			// HP grows by the max HP gain, e.g. 400 HP with max 1000 raised to 1500 becomes 900;
			// KI is not topped up.
			this.HP += (maxHP - previousPowerData.maxHP); 
			def = currentPowerData.def;
			LoadStateData();

			//audio

			audioHandle.LoadAudio(currentPowerData.soundData);
		} else {
			// Past the last entry, the level index is clamped back to the last entry and nothing
			// else changes.
			currentPowerLevel = levelPowerInfo.Length - 1;
		}
	}

   #region CONTROLLER

	// thay doi controller tuong ung cho tung level
	void ChangeAnimationController(string animatorController) {
		// Loads the controller from the Resources path "Animator/<name>"; a missing asset leaves
		// the animator with a null controller.
		string path = string.Format("Animator/{0}", animatorController);
		RuntimeAnimatorController tmpCtr= (RuntimeAnimatorController)Resources.Load(path);
		animator.runtimeAnimatorController = tmpCtr;
	}


	 #endregion
	 #endregion


	#region BASE METHODS
	void Update()
	{
		// Input is read before the state runs, and CheckNextState follows ExcuseState so
		// transitions see this frame's result.
		if (_isPause) return;

		inputCtr.UpdateInput();
		currentState.ExcuseState();
		currentState.CheckNextState();
	}
	#endregion


	#region FSM METHODS
	// xoay nhan vat quay mat ve phia quai vat
	public void UpdateFacingEnemy() {
		Vector3 direction;
		if (_oppenent._trans.position.x > _trans.position.x) {
			isFacingRight = true;	
			// The body is mirrored through localScale.x. On the ground it keeps a level rotation,
			// while in the air it tilts toward the opponent.
			bodyTrans.localScale = new Vector3(1,1,1);
			if(moveHandler.isGrounded)
            {
				 direction = Vector3.right;
			}
			else
            {
				 direction = _oppenent._trans.position - _trans.position;
				 direction.Normalize();
			}

		} else {
			isFacingRight = false;	
			bodyTrans.localScale = new Vector3(-1,1,1);
			if (moveHandler.isGrounded)
			{
				direction = Vector3.right;
			}
			else
			{
				// With the body mirrored, the reversed vector is used so the flipped body still
				// points at the opponent.
				direction = _trans.position - _oppenent._trans.position;
				direction.Normalize();
			}
		}
		bodyTrans.right = direction;
	}

	// xoay nhan vat quay mat ve phia quai vat
	public void ForceFacingEnemy() {
		Vector3 direction;
		if (_oppenent._trans.position.x > _trans.position.x) {
			bodyTrans.localScale = new Vector3(1,1,1);
			direction = _oppenent._trans.position - _trans.position;
		} else {
			bodyTrans.localScale = new Vector3(-1,1,1);
			direction = _trans.position - _oppenent._trans.position;
		}
		direction.Normalize();
		bodyTrans.right = direction;
	}

	// tra ve huong ban dau
	public void StopFacingEnemy() {
		// Only the rotation is reset; the mirroring scale stays as it was.
		bodyTrans.right = Vector3.right;
	}

	public void RecoveryKI() {
		KI += 5f;
	}

	public void ChangeState(BasicState nextState) {
		// Calls are ignored once dead. Otherwise the old state exits before the new one enters,
		// and the opponent's AI is told the new state ID.
		if (_isDead) return;
		currentState.ExitState();
		currentState = nextState;
		currentState.EnterState();
		_oppenent.AlertAI(currentState.ID);
	}

	public Vector3 CalculatorSpawnPosition(Vector3 offset) {
		// The offset is read in the body's local space, so it follows the body's mirroring and
		// tilt, and a positive x lands on the side the body faces.
		tmpTrans.localPosition = offset;
		return tmpTrans.position;
	}

	// lay direction tan cong, neu tren khong tan cong theo oppenent
	public Vector3 GetAtkDirection() {
		// Grounded attacks go straight along the facing side, while airborne attacks aim at the
		// opponent.
		if (moveHandler.isGrounded) {
			if (isFacingRight) {
				return _trans.right;
			} else {
				return -_trans.right;
			}
		} else {
			return (_oppenent._trans.position - _trans.position).normalized;
		}
	}

	public Vector3 GetOpDirection() {
		return (_oppenent._trans.position - _trans.position).normalized;
	}
	#endregion

	#region INTERACT
	// voi cac don danh thong thuong
	public override void hitOpponent(Vector3 position) {
		// A super move does not land on an opponent who is in an attack combo.
		if (stateID == StateID.SuperMoveStateID && _oppenent.stateID == StateID.AtkComboStateID) return;
		HitData ownerHitData = GetHitData(currentHitDataIndex);
		// When the opponent can counter this hit, nothing is played here; the hit is still passed
		// on below and the opponent handles the counter.
		if (_oppenent.canCounterAtk 
		&& _oppenent.stateID == StateID.CounterStateID 
		&& ownerHitData.canCounter
		) {
		} 
		else if (_oppenent.stateID == StateID.BlockStateID && !ownerHitData.canBreakBlock)
		{

			// A blocked hit that cannot break the block reloads the attack state, and the block
			// effect and sound play only during a combo.
			AtkReloadParam param = new AtkReloadParam (false, true);
			currentState.ReloadState(param);
			
			if((stateID == StateID.AtkComboStateID))
			{
				effectSpam.SpawnBlockFX(position);
				audioHandle.PlaySound(SoundIndex.HIT_3);
			}
			
		} else {
			if (ownerHitData.hitFx != null) {
				Transform fx = effectSpam.SpawnPrefab(ownerHitData.hitFx);
				// The hit effect is placed 10 units from the contact point toward the opponent.
				fx.position = position + GetOpDirection() * 10;
			}
				
			audioHandle.PlaySound(ownerHitData.hitSound);
			if ((stateID == StateID.AtkComboStateID))
				{
					AtkReloadParam param = new AtkReloadParam(true, false);
					currentState.ReloadState(param);
				}

		}
		// SUPER_ATK_PUSH also reloads the current state, whichever branch ran above.
		if (this.currentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH) {
			currentState.ReloadState(null);
		}
		// Every hit that passes the first check reaches the opponent's OnGetHit.
		_oppenent.OnGetHit(ownerHitData, position);
	}

	void OnGetDame (int dame) {
		if (trainingMode) {
			return;
		}
		HP -= dame;
	}

	public override void OnWin() {
		ChangeState(winState);
	}

	public override void OnDead() {
		SingletonMono<InGameManager>.I.BattleEnd(false);
		SingletonMono<InGameGUI>.I.ActEndFight(false);
		_oppenent.OnWin();
		// ChangeState ignores calls while _isDead is true, so this switch is made before
		// base.OnDead runs.
		ChangeState(deadState);
		base.OnDead();
	}

	public override void OnGetHit(HitData hit, Vector3 position) {
		
		// Hit types other than Normal, Hard and Broken cause no reaction, and the camera shake
		// below depends only on hitDirection.
		if(hit.hitType == HitType.Normal)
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
		if(hit.hitDirection != HitDirection.None)
		{
			SingletonMono<CameraFxHandle>.I.ShakeShort();
		}

	}

	private void OnGetNormalHit(HitData hit, Vector3 position)
	{
		// Blocking absorbs the hit with no damage and only reloads the block state.
		if (currentState.ID == StateID.BlockStateID) 
		{
			currentState.ReloadState(null);
		} 
		else if (canCounterAtk 
		&& currentState.ID == StateID.CounterStateID 
		&& hit.canCounter
		) {
			// A successful counter sends the COUNTER hit data back to the opponent, and the player
			// takes no damage.
			HitData ownerHitData = GetHitData(HitDataIndexName.COUNTER);

			_oppenent.OnGetHit(ownerHitData, Vector3.zero);
			currentState.ReloadState(null);
			if (ownerHitData.hitFx != null) {
				Transform fx = effectSpam.SpawnPrefab(ownerHitData.hitFx);
				fx.position = position + GetOpDirection();
			}
		} else if (currentState.ID == StateID.HitNormalStateID) {
			OnGetDame(hit.dame);
			hitNormalState.hitData = hit;
			hitNormalState.ReloadState(null);
		} else {
			OnGetDame(hit.dame);
			hitNormalState.hitData = hit;
			ChangeState(hitNormalState);
		}
	}

	private void OnGetHardHit(HitData hit, Vector3 position)
	{
		if (currentState.ID == StateID.BlockStateID) 
		{
			currentState.ReloadState(null);
		} 
		else if (canCounterAtk 
		&& currentState.ID == StateID.CounterStateID 
		&& hit.canCounter
		) {
			// This is the same as the normal case, except that the counter spawns no effect.
			HitData ownerHitData = GetHitData(HitDataIndexName.COUNTER);
			_oppenent.OnGetHit(ownerHitData, Vector3.zero);
			currentState.ReloadState(null);
		} else if (currentState.ID == StateID.HitHardStateID) {
			OnGetDame(hit.dame);
			hitHardState.hitData = hit;
			hitHardState.ReloadState(null);
		} else {
			OnGetDame(hit.dame);
			hitHardState.hitData = hit;
			ChangeState(hitHardState);
		}
	}
	private void OnGetBrokenHit(HitData hit, Vector3 position)
	{
		// Broken hits bypass block and counter and always use the normal hit state.
		if (currentState.ID == StateID.HitNormalStateID) {
			OnGetDame(hit.dame);
			hitNormalState.hitData = hit;
			hitNormalState.ReloadState(null);
		} else {
			OnGetDame(hit.dame);
			hitNormalState.hitData = hit;
			ChangeState(hitNormalState);
		}
	}

	public override void OnPause(){
		// Only the KI charge loop sound is paused and resumed.
		audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
	}

	public override void OnResume(){
		audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
	}
	#endregion
}
