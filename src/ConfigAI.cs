/// <summary>
/// Detail config
/// </summary>
public class ConfigAI : BNDataTable<ConfigAIRecord> {
	public ConfigAI () { 
	}

	/// <summary>
	/// Get list level AI by difficult
	/// </summary> 
	public System.Collections.Generic.List<ConfigAIRecord> GetAiLevel(int difficult){
		// Returns every record whose diffcult equals the argument, or an empty list when none
		// match.
		return records.FindAll(delegate(ConfigAIRecord s) {
		    return s.diffcult == difficult;
		});
	}

	
}
