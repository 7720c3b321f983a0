/// <summary>
/// Game mode table; its rows follow the GameMode order.
/// </summary>
public class ConfigGameMode : BNDataTable<ConfigGameModeRecord>
{
}
