/// <summary>
/// Detail config
/// </summary>
[System.Serializable]
public class ConfigDailyMissionRecord {
	public int id;
	public string desciption;
	/// <summary>
	/// Count the daily task must reach.
	/// </summary>
	public int target;
	public int reward;

	public ConfigDailyMissionRecord () { 
	}
}

/// <summary>
/// Detail config
/// </summary>
public class ConfigDailyMission : BNDataTable<ConfigDailyMissionRecord> {
	public ConfigDailyMission () { 
	}
}
