using UnityEngine;

/// <summary>
/// A screen that ViewManager switches to: Setup fills it, WalkedIn runs once it is shown.
/// </summary>
public class View : MonoBehaviour
{
    public virtual void Setup(ViewParams viewParams)
    {
    }

    public virtual void WalkedIn()
    {
    }
}
