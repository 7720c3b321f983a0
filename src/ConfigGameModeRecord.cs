/// <summary>
/// Detail config
/// </summary>
[System.Serializable]
public class ConfigGameModeRecord {
	public int id;
	public string name;
	public int reward;
	public int limit_time;
	public string trainer_img;
	public string rule;
	public int difficult;

	public ConfigGameModeRecord () { 
	}

	/// <summary>
	/// An int with no matching member still casts, giving a GameDifficult value that no named
	/// member has.
	/// </summary>
	public GameDifficult GetGameDifficult(){
		return (GameDifficult) difficult;
	}
}
