using UnityEngine;

/// <summary>
/// The loading screens shown around scene changes.
/// </summary>
public class GlobalGUI : SingletonMono<GlobalGUI>
{
    public LoadBattle loadBattle;
    public LoadMainMenu loadMainMenu;
}
