/// <summary>
/// The config tables, each loaded once on first use.
/// </summary>
public static class ConfigDataManager
{
    public static ConfigFighter configFighter = new ConfigFighter();
    public static ConfigBattleMap configBattleMap = new ConfigBattleMap();
    public static ConfigDailyMission configDailyMission = new ConfigDailyMission();
    public static ConfigAI configAI = new ConfigAI();
    public static ConfigGameMode configGameMode = new ConfigGameMode();
}
