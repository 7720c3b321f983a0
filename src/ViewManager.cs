using System.Collections.Generic;

/// <summary>
/// Shows one view at a time and remembers the ones it left, for SwitchPrevious.
/// </summary>
public static class ViewManager
{
    private static Stack<View> history = new Stack<View>();

    public static View current { get; private set; }

    public static void SwitchView(View view, ViewParams viewParams = null)
    {
        // A view from an unloaded scene compares equal to null; its history goes with it.
        if (current == null)
        {
            history.Clear();
        }
        else
        {
            current.gameObject.SetActive(false);
            history.Push(current);
        }
        Show(view, viewParams);
    }

    public static void SwitchPrevious()
    {
        current.gameObject.SetActive(false);
        Show(history.Pop(), null);
    }

    private static void Show(View view, ViewParams viewParams)
    {
        current = view;
        view.gameObject.SetActive(true);
        view.Setup(viewParams);
        view.WalkedIn();
    }
}
