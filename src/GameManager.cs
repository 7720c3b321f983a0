using UnityEngine;

/// <summary>
/// The match chosen in the menus (mode, map, fighter rows) and its running result.
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
    public GameMode gameMode;
    public int map;
    public int player;
    public int npc;

    [HideInInspector]
    public int currentHP;
    [HideInInspector]
    public bool isWin;
    [HideInInspector]
    public bool isPrefectWin;
    [HideInInspector]
    public float totalBonus;
    // Enemies knocked out in this survival run.
    [HideInInspector]
    public int koCount;

    // Survival walks the fighter table in row order, skipping the player's row.
    private int NextRow()
    {
        int row = npc + 1;
        return row == player ? row + 1 : row;
    }

    public void NextEnemy()
    {
        npc = NextRow();
    }

    public bool CheckEndSurvivalMode()
    {
        return NextRow() >= ConfigDataManager.configFighter.records.Count;
    }

    public int GetZenieReward()
    {
        int reward = ConfigDataManager.configGameMode.records[(int)gameMode].reward;
        return gameMode == GameMode.SURVIVAL ? reward * koCount : reward;
    }

    public void ClearToMenu()
    {
        currentHP = 0;
        isWin = false;
        isPrefectWin = false;
        totalBonus = 0;
        koCount = 0;
    }

    // A replay keeps the fighters and the map; only the result is cleared.
    public void ResetVersusMatch()
    {
        ClearToMenu();
    }

    public void ResetNewMatch()
    {
        ClearToMenu();
    }
}
