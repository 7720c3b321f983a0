// Stand-in for the ControlFreak2 touch controls (not its code): the host feeds axes and buttons.
using System.Collections.Generic;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();

        public static float GetAxis(string name)
        {
            axes.TryGetValue(name, out float v);
            return v;
        }

        public static bool GetButton(string name)
        {
            return held.Contains(name);
        }

        // True only during the Engine.Step that follows the press.
        public static bool GetButtonDown(string name)
        {
            return down.Contains(name);
        }

        // Not the library's: the host feeds the controls before Engine.Step.
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetButton(string name, bool pressed)
        {
            if (pressed && held.Add(name))
            {
                down.Add(name);
            }
            else if (!pressed)
            {
                held.Remove(name);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
        }
    }
}
