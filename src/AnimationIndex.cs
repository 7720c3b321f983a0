// Animator state names: each controller holds one clip per name.
public static class AnimationIndex
{
    /// <summary>
    /// Each value is the same as its constant's name. Animator.Play looks the state up by this
    /// exact string, so a value must match the state name in every controller that plays it.
    /// </summary>
    public const string ATK_COMBO_0 = "ATK_COMBO_0";
    public const string ATK_COMBO_1 = "ATK_COMBO_1";
    public const string ATK_COMBO_2 = "ATK_COMBO_2";
    /// <summary>
    /// NPCAtkComboState plays ATK_COMBO_0 to ATK_COMBO_3 by its comboIndex 0–3.
    /// </summary>
    public const string ATK_COMBO_3 = "ATK_COMBO_3";
    public const string BLOCK = "BLOCK";
    public const string CHARGE = "CHARGE";
    public const string COUNTER = "COUNTER";
    public const string COUNTER_PREPARE = "COUNTER_PREPARE";
    public const string DASH = "DASH";
    /// <summary>
    /// NPCDashState picks one of these four from the larger axis of its teleport offset: +x gives
    /// BACK, −x FORWARD, +y DOWN, −y UP. For example, an offset of (80, 0) plays DASH_ATK_BACK and
    /// (0, −80) plays DASH_ATK_UP.
    /// </summary>
    public const string DASH_ATK_BACK = "DASH_ATK_BACK";
    public const string DASH_ATK_DOWN = "DASH_ATK_DOWN";
    public const string DASH_ATK_FORWARD = "DASH_ATK_FORWARD";
    public const string DASH_ATK_UP = "DASH_ATK_UP";
    public const string DEAD = "DEAD";
    public const string FALL = "FALL";
    public const string HIT_HARD = "HIT_HARD";
    public const string HIT_NORMAL_0 = "HIT_NORMAL_0";
    public const string HIT_NORMAL_1 = "HIT_NORMAL_1";
    public const string IDLE = "IDLE";
    public const string INTRO = "INTRO";
    public const string MOVE_BACK = "MOVE_BACK";
    public const string MOVE_DOWN = "MOVE_DOWN";
    public const string MOVE_FORWARD = "MOVE_FORWARD";
    public const string MOVE_UP = "MOVE_UP";
    public const string NORMAL_SKILL_0 = "NORMAL_SKILL_0";
    public const string NORMAL_SKILL_1 = "NORMAL_SKILL_1";
    public const string PREPARE = "PREPARE";
    public const string SHOW_UP = "SHOW_UP";
    public const string SUPER_ATK = "SUPER_ATK";
    public const string SUPER_ATK_DASH = "SUPER_ATK_DASH";
    public const string TRANSFORM = "TRANSFORM";
    public const string ULTIMATE_SKILL = "ULTIMATE_SKILL";
    public const string WIN = "WIN";
}
