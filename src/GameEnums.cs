/// <summary>
/// Enums shared across the game. MenuSoundIndex and MusicIndex index AudioManager's clip arrays,
/// and GameMode indexes the game-mode table's rows. SceneIndex names are passed to LoadScene.
/// </summary>
public enum StateID
{
    NullStateID, IdleStateID, MoveStateID, AtkComboStateID, DashStateID, BlockStateID, CounterStateID, ChargeEnergyStateID,
    NormalMoveStateID, UltimateMoveStateID, SuperMoveStateID, HitNormalStateID, HitHardStateID, DeadStateID, WinStateID
}

public enum HitType { Normal, Hard, Broken }

public enum HitDirection { None, Vertical, Horizontal, Right }

/// <summary>
/// AtkEvent parses animation-event strings into these names, so the strings must match exactly.
/// </summary>
public enum HitDataIndexName
{
    ATK_COMBO_0, ATK_COMBO_1, ATK_COMBO_2, ATK_COMBO_3, SUPER_ATK_PUSH, SUPER_ATK, DASH_ATK, NORMAL_MOVE, COUNTER,
    COUNTER_ATK, ULTIMATE_MOVE_0, ULTIMATE_MOVE_1, ULTIMATE_MOVE_LOSE
}

// Rows of the game-mode table follow this order.
public enum GameMode { TRANING, SURVIVAL, CAMPAIN, VERSUS }

public enum GameDifficult { EASY, MEDIUM, HARD }

public enum MusicIndex { BATTLE }

public enum MenuSoundIndex { BACK, CHOOSE, CLICK, SELECT }

public enum SceneIndex { MainScene }
