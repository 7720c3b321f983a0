/*
 * Runs one battle scene: it builds the map, the player and the AI fighter from config data, links
 * them as opponents, and plays the timed intro before letting them fight. Later it can swap in the
 * next AI enemy, track KO results for survival bonuses, and forward pause and resume to both
 * fighters. The effect pool is created in Awake, which finishes before Start builds the fighters
 * that use it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

[Serializable]
public class AISetting {
    public int k;
}

public class InGameManager : SingletonMono<InGameManager> {

    private BaseCharacter npcP2;
    private BaseCharacter playerP1;
    private MapInfo currentMap;

    [HideInInspector]
    public bool isMute;

    void Awake() {
        GameObject _obj = new GameObject("InGameEffectPool");
        _obj.transform.localPosition = Vector3.zero;
        _obj.transform.localScale = Vector3.one;
        _obj.AddComponent<SpawnPool>();
		// Read once here; AutoPlayAudio checks this flag instead of the saved setting.
		isMute = !DataManager.I.isSoundOn;
	}

    void Start() {
        InitBattle();
        StartCoroutine(StartFight());
    }

    /// <summary>
    /// The map must load first because both create methods read its spawn points; opponents are
    /// linked only once both fighters exist.
    /// </summary>
    void InitBattle() {

        //Load and Init Background map
		string _prefabName = ConfigDataManager.configBattleMap.records[GameManager.I.map].prefab;
		// The map index picks a record by list position, not by id, and the record's prefab name
		// is loaded from Resources under Map.
		GameObject _obj = Instantiate(Resources.Load(string.Format("Map/{0}",_prefabName))) as GameObject;
        _obj.transform.position = Vector3.zero;
        currentMap = _obj.GetComponent<MapInfo>();

        //Load and Init Player
        CreatePlayer();

        //creat AI
        CreateNPC();

        playerP1._oppenent = npcP2;
        npcP2._oppenent = playerP1;

        CameraFxHandle.I.SetP(playerP1.transform,npcP2.transform);
    }

    void CreatePlayer() {

        ConfigFighterRecord _fighterData = ConfigDataManager.configFighter.records[GameManager.I.player];
        GameObject _obj = (GameObject)Instantiate(Resources.Load("Characters/PLAYER"));
        playerP1 = _obj.GetComponent<BaseCharacter>();

        // level_data is a comma list of CharacterInfo asset names: "a,b" loads CharacterInfo/a and
        // CharacterInfo/b, in that order. Split keeps spaces, so "a, b" looks for " b".
        string[] _levelData = _fighterData.GetLevelData();
        int len = _levelData.Length;

        CharacterInfo[] _infoData = new CharacterInfo[len];
        for (int i = 0; i < len; i++)
        {
            string prefabNamePath = string.Format("CharacterInfo/{0}",_levelData[i]);
            _infoData[i] = (CharacterInfo)Resources.Load(prefabNamePath);
        }

        InGameGUI.I.p1Hub.SetAvatar(_fighterData.image);
        playerP1.InitFighter(_infoData);


        _obj.transform.position = currentMap.p1SpawmPoint.position;
    }

    void CreateNPC() {

            ConfigFighterRecord enemyFighterInfo = ConfigDataManager.configFighter.records[GameManager.I.npc];

        GameObject _obj = (GameObject)Instantiate(Resources.Load("Characters/AI"));
        npcP2 = _obj.GetComponent<BaseCharacter>();

        string[] _levelData = enemyFighterInfo.GetLevelData();
        int len = _levelData.Length;

        CharacterInfo[] _infoData = new CharacterInfo[len];
        for (int i = 0; i < len; i++)
        {
            string prefabNamePath = string.Format("CharacterInfo/{0}", _levelData[i]);
            _infoData[i] = (CharacterInfo)Resources.Load(prefabNamePath);
        }

        InGameGUI.I.p2Hub.SetAvatar(enemyFighterInfo.image);
        npcP2.InitFighter(_infoData);
        _obj.transform.position = currentMap.p2SpawmPoint.position;
    }

    //Hàm sinh ra con quái mới
    public void CreateNewNpcEnemy() {

        GameManager.I.NextEnemy();
        StartCoroutine(SpawnNewNpc());

    }

    IEnumerator SpawnNewNpc() {
        // Waits one frame before building the new fighter; the old fighter stays in the scene
        // until the end, about six seconds later.
        yield return null;
        BaseCharacter _oldEnemy = npcP2;
        CreateNPC();
        
        // The new fighter starts 30 units above where the old one stands, not at the map spawn
        // point CreateNPC used.
        npcP2.transform.position = new Vector3(_oldEnemy.transform.position.x, _oldEnemy.transform.position.y + 30f, _oldEnemy.transform.position.z);
        playerP1._oppenent = npcP2;
        npcP2._oppenent = playerP1;
        yield return null;
        npcP2.PlaySound(SoundIndex.TELEPORT);
        npcP2.PlayAnimation(AnimationIndex.SHOW_UP);
        // After three seconds for the show-up animation, the new fighter starts fighting and the
        // camera switches to it; three more seconds pass before the old one is destroyed.
        yield return new WaitForSeconds(3);
        npcP2.StartFight();
        CameraFxHandle.I.SetP(playerP1.transform, npcP2.transform);
        yield return new WaitForSeconds(3);
        DestroyImmediate(_oldEnemy.gameObject);
    }

    //Đợi khi load xong sẽ bắt đầu cho 2 player đấu với nhau
    IEnumerator StartFight()
    {
        playerP1.PlayAnimation(AnimationIndex.PREPARE);
        npcP2.PlayAnimation(AnimationIndex.PREPARE);

        // Intro timeline: music and the loading screen go at 0.5 s, the ready effect and intro
        // animations at 1.5 s, the fight effect at 2.7 s, and control starts at 3.5 s.
        yield return new WaitForSeconds(0.5f);
        AudioManager.I.PlayMusic(MusicIndex.BATTLE);
		GlobalGUI.I.loadBattle.HideLoadBattle();
        yield return new WaitForSeconds(1f);

        InGameGUI.I.ExcuteReadyFX();
        playerP1.PlayAnimation(AnimationIndex.INTRO);
        npcP2.PlayAnimation(AnimationIndex.INTRO);
        yield return new WaitForSeconds(1.2f);

        InGameGUI.I.ExcuteFightFX();
        yield return new WaitForSeconds(0.8f);

        InGameGUI.I.menuBtn.SetActive(true);
        playerP1.StartFight();
        npcP2.StartFight();
    }

    // HP the player had lost when the current bout began.
    private float p1LostHP;

    // Called at every KO. A won bout where the player lost no HP is perfect; in survival each
    // KO counts and a perfect one adds 5 to the bonus.
    public void BattleEnd(bool isWin) {
        // Example: with maxHP 100 and HP 70 at the first KO, lost is 30 against a stored 0, so the
        // win is not perfect. If HP is still 70 at the next KO, 30 <= 30 makes it perfect.
        float lost = playerP1.maxHP - playerP1.HP;
        // p1LostHP starts at 0 and is updated on wins and losses alike.
        GameManager.I.isPrefectWin = isWin && lost <= p1LostHP;
        p1LostHP = lost;
        if (isWin && GameManager.I.gameMode == GameMode.SURVIVAL) {
            GameManager.I.koCount++;
            if (GameManager.I.isPrefectWin)
                GameManager.I.totalBonus += 5;
        }
    }

    public void ChangeScene() {

        GlobalGUI.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }

	public void OnPause(){
		playerP1.OnPause ();
        npcP2.OnPause();
        AndroidJavaClass ajc = new AndroidJavaClass("com.hatred.regret.Ryze");
        ajc.CallStatic("oPause");
    }

	public void OnResume(){
		playerP1.OnResume ();
		npcP2.OnResume ();
	}

}
