/// <summary>
/// Detail config
/// </summary>
[System.Serializable]
public class ConfigBattleMapRecord {
	public int id;
	public string name;
	/// <summary>
	/// Resource name under Map/; InGameManager picks the record by its position in the table, not
	/// by id.
	/// </summary>
	public string prefab;

	public ConfigBattleMapRecord () { 
	}
}

/// <summary>
/// Detail config
/// </summary>
public class ConfigBattleMap : BNDataTable<ConfigBattleMapRecord> {
	public ConfigBattleMap () { 
	}	
}
