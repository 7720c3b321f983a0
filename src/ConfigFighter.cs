/// <summary>
/// Detail config
/// </summary>
[System.Serializable]
public class ConfigFighterRecord {
	public int id;
	public string name;
	public string image;
	public string level_data;
	public int ai_level;
	public int unlock_price;

	public ConfigFighterRecord () { 
	}

	/// <summary>
	/// Gets the level data of character.
	/// </summary>
	/// <returns>The level data.</returns>
	public string[] GetLevelData(){
		// Comma-separated names of CharacterInfo assets, one per level; "a,b" gives two entries.
		// Spaces are not trimmed, and an empty field gives an empty name.
		return level_data.Split(',');
	}
}

/// <summary>
/// Detail config
/// </summary>
public class ConfigFighter : BNDataTable<ConfigFighterRecord> {
	public ConfigFighter () { 
	}	
}
