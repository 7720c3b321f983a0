using UnityEngine;

[System.Serializable]
public class AtkStateData {
    public float spdMax;
    public SoundIndex atkSound;
    public float friction;
    public float moveTime;
    public float endTime;
    public float changeTime;
}

/// <summary>
/// Per-level fighter asset. It is loaded from Resources/CharacterInfo by the names in a fighter's
/// level_data.
/// </summary>
public class CharacterInfo : ScriptableObject
{
    public string fighterName;
    public string animatorController;

    public int maxHP;
    public int def;
    public float maxKI;
    public Vector2 moveSpd;

    public Color kiColor;
    public Color ghostColor;

    public NormalMoveData normalMoveData;
    public UltimateMoveData ultimateMoveData;

    //cường hóa
    public SuperMoveData superMoveData;

    //Hồi năng lượng
    public ChargeEnergyData chargeEnergyData;


    //AtkState, là 1 trạng thái của nhân vật
    public AtkStateData[] atkData;

    //Dữ liệu Counter
    public CounterStateData counterStateData;

    //Dữ liệu về trạng thái Dash
    public DashStateData dashStateData;

    //DỮ liệu về trạng thái Hit
    public HitData[] hitDataList;

    //Dữ liệu về âm thành
    public SoundData[] soundData;

}
