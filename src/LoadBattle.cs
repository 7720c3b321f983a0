using UnityEngine;

/// <summary>
/// Loading screen that covers the battle scene until the intro starts.
/// </summary>
public class LoadBattle : MonoBehaviour
{
    public void HideLoadBattle()
    {
        gameObject.SetActive(false);
    }
}
