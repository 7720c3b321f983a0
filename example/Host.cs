// Runs a scene at 60 frames a second, feeds the touch controls from an input file and prints one
// line per event, each starting with the time in seconds.
//
// Input file; '#' starts a comment. First the choices the menus outside src/ would make:
//   gameMode VERSUS      TRANING, SURVIVAL, CAMPAIN or VERSUS (battle; default VERSUS)
//   player Blaze         fighter row by name or index (battle; default 0); npc likewise (default 1)
//   map Plains           map row by name or index (battle; default 0)
//   seed 7               Random.InitState(7)
//   sound off            DataManager.isSoundOn = false
// then timed lines, T in seconds from the start (a frame is 1/60 s):
//   at T press NAME      touch button down for one frame: ATK KI TELEPORT BLOCK CHARGE SCREEN_TAB
//   at T hold NAME S     touch button held for S seconds
//   at T axis NAME V S   stick axis Horizontal or Vertical at V (-1..1) for S seconds
//   at T click NAME      UI button by GameObject name, or by a path such as TASK_2/BTN_CLAIM
//   ... every P until T2  (after any of the above) repeats it every P seconds up to T2, echoed once
//   at T end             (or "end T") the run stops there; without it, 5 s after the last line.
// A requested scene change also ends the run. Printed: "> line" for each input line (with the reason
// when it names no control or no clickable button), each fighter's spawn and state changes (name,
// StateID, HP, KI, position), each view shown or changed (labels, shown buttons) or hidden, the
// requested scene, and at the end the saved zeni.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Host
{
    public const float Dt = 1f / 60;
    static readonly string[] buttons = { "ATK", "KI", "TELEPORT", "BLOCK", "CHARGE", "SCREEN_TAB" };
    static readonly List<GameObject> watched = new List<GameObject>();
    static readonly Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();
    static readonly Dictionary<BaseCharacter, StateID> states = new Dictionary<BaseCharacter, StateID>();
    static readonly List<(int frame, Action act)> later = new List<(int, Action)>();
    static TextWriter log = Console.Out;
    static int frames;

    static int Frames(string seconds)
    {
        return (int)Math.Round(float.Parse(seconds) / Dt);
    }

    static void Say(string s)
    {
        log.WriteLine($"{frames * Dt:0.00} {s}");
    }

    static int Args(string verb)
    {
        return verb switch { "end" => 0, "press" => 1, "click" => 1, "hold" => 2, "axis" => 3, _ => -9 };
    }

    static void Press(string button)
    {
        CF2Input.SetButton(button, true);
        later.Add((frames + 1, () => CF2Input.SetButton(button, false)));
    }

    static int Row(string v, IEnumerable<string> names)
    {
        if (!int.TryParse(v, out int i))
            i = names.ToList().FindIndex(n => n.Equals(v, StringComparison.OrdinalIgnoreCase));
        return i >= 0 && i < names.Count() ? i : throw new ArgumentException();
    }

    public static void Run(string scene, IEnumerable<string> lines, TextWriter output)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        log = output;
        frames = 0;
        later.Clear();
        states.Clear();
        shown.Clear();
        var mode = GameMode.VERSUS;
        int player = 0, npc = 1, map = 0, end = -1, n = 0;
        bool sound = true;
        var timed = new List<(int frame, string[] w, bool quiet)>();
        var bad = new List<string>();
        IEnumerable<string> fighters = ConfigDataManager.configFighter.records.Select(r => r.name);
        foreach (string line in lines)
        {
            n++;
            string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (w.Length == 0)
                    continue;
                int rep = w.Length > 6 && w[w.Length - 4] == "every" && w[w.Length - 2] == "until" ? 4 : 0;
                string[] c = w.Take(w.Length - rep).ToArray();
                if (c[0] == "at" && c.Length > 2 && c.Length == 3 + Args(c[2]))
                {
                    foreach (string x in c.Skip(4))
                        float.Parse(x);
                    if (c[2] == "end")
                        end = Frames(c[1]);
                    int first = Frames(c[1]), step = rep > 0 ? Math.Max(1, Frames(w[w.Length - 3])) : 1;
                    int last = rep > 0 ? Math.Max(first, Frames(w[w.Length - 1])) : first;
                    for (int f = first; c[2] != "end" && f <= last; f += step)
                        timed.Add((f, f == first ? w : c, f != first));
                }
                else if (w[0] == "end" && w.Length == 2)
                    end = Frames(w[1]);
                else if (w.Length != 2)
                    throw new FormatException();
                else if (w[0] == "gameMode")
                    mode = Enum.Parse<GameMode>(w[1], true);
                else if (w[0] == "player")
                    player = Row(w[1], fighters);
                else if (w[0] == "npc")
                    npc = Row(w[1], fighters);
                else if (w[0] == "map")
                    map = Row(w[1], ConfigDataManager.configBattleMap.records.Select(r => r.name));
                else if (w[0] == "seed")
                    UnityEngine.Random.InitState(int.Parse(w[1]));
                else if (w[0] == "sound")
                    sound = w[1] != "off";
                else
                    throw new FormatException();
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                bad.Add($"line {n} not understood: {line.Trim()}");
            }
        }
        if (scene == "battle")
            BuildBattle(mode, player, npc, map, sound);
        else if (scene == "menu")
            BuildMenu(sound);
        else
        {
            Say("no scene " + scene + " (battle or menu)");
            return;
        }
        bad.ForEach(Say);
        timed = timed.OrderBy(t => t.frame).ToList();
        if (end < 0)
            end = (timed.Count > 0 ? timed[timed.Count - 1].frame : 0) + Frames("5");
        Poll();
        for (int i = 0; frames < end;)
        {
            var due = later.FindAll(l => l.frame <= frames);
            later.RemoveAll(l => l.frame <= frames);
            due.ForEach(l => l.act());
            for (; i < timed.Count && timed[i].frame <= frames; i++)
                Do(timed[i].w, timed[i].quiet);
            Engine.Step(Dt);
            frames++;
            Poll();
            if (SceneManager.requestedScene != null)
            {
                Say("scene " + SceneManager.requestedScene + " requested");
                break;
            }
        }
        Say("end, zeni " + DataManager.I.zeni);
    }

    // Repeats of an "every" line act without echoing.
    static void Do(string[] w, bool quiet)
    {
        string text = "> " + string.Join(" ", w.Skip(2)), verb = w[2], name = w[3];
        if (verb == "click")
        {
            Click(name, quiet ? null : text);
            return;
        }
        bool axis = name == "Horizontal" || name == "Vertical";
        if (axis != (verb == "axis") || !axis && !buttons.Contains(name))
        {
            Say(text + ": no such control");
            return;
        }
        if (!quiet)
            Say(text);
        if (verb == "press")
            Press(name);
        else if (verb == "hold")
        {
            CF2Input.SetButton(name, true);
            later.Add((frames + Frames(w[4]), () => CF2Input.SetButton(name, false)));
        }
        else
        {
            CF2Input.SetAxis(name, float.Parse(w[4]));
            later.Add((frames + Frames(w[5]), () => CF2Input.SetAxis(name, 0)));
        }
    }

    // A click reaches a button only when it is shown and interactable, as a touch would; repeats of
    // an "every" line print only the clicks that land.
    static void Click(string path, string text)
    {
        var found = new List<Button>();
        foreach (GameObject r in roots)
            Find(r.transform, "", path, found);
        string why = found.Count == 0 ? "no such button" : found.Count > 1 ? found.Count + " buttons of that name, give a path like PARENT/" + path
            : !found[0].gameObject.activeInHierarchy ? "not shown" : !found[0].interactable ? "not interactable" : null;
        if (text != null)
            Say(why == null ? text : text + ": " + why);
        else if (why == null)
            Say("> click " + path);
        if (why == null)
            found[0].onClick.Invoke();
    }

    static void Find(Transform t, string at, string path, List<Button> found)
    {
        at += "/" + t.name;
        if (t.GetComponent<Button>() != null && at.EndsWith("/" + path))
            found.Add(t.GetComponent<Button>());
        for (int i = 0; i < t.childCount; i++)
            Find(t.GetChild(i), at, path, found);
    }

    static string Pos(Transform t)
    {
        return $"({Math.Round(t.position.x):0},{Math.Round(t.position.y):0})";
    }

    static void Track(BaseCharacter f)
    {
        if (!states.ContainsKey(f))
        {
            states[f] = StateID.NullStateID;
            Say(f.name + " spawns at " + Pos(f.transform));
        }
    }

    static void Poll()
    {
        var p = UnityEngine.Object.FindObjectOfType<PlayerControl>();
        if (p != null)
        {
            Track(p);
            if (p._oppenent != null)
                Track(p._oppenent);
        }
        foreach (BaseCharacter f in states.Keys.ToList())
        {
            if (f == null)
                states.Remove(f);
            else if (f.currentState != null && f.stateID != states[f])
            {
                states[f] = f.stateID;
                Say($"{f.name} {f.stateID} HP {f.HP:0} KI {f.KI:0} at {Pos(f.transform)}");
            }
        }
        foreach (GameObject g in watched)
        {
            string s = g.activeInHierarchy ? Describe(g) : null;
            shown.TryGetValue(g, out string was);
            if (s != was)
            {
                shown[g] = s;
                Say(s ?? "view " + g.name + " hidden");
            }
        }
    }

    // A view's labels in order, then the buttons it shows ("(off)" when not interactable).
    static string Describe(GameObject g)
    {
        var labels = new List<string>();
        var shownButtons = new List<string>();
        int count = 0;
        Collect(g.transform, labels, shownButtons, ref count);
        return "view " + g.name + (labels.Count > 0 ? ": " + string.Join(", ", labels) : "")
            + (count > 0 ? "; buttons " + (shownButtons.Count > 0 ? string.Join(" ", shownButtons) : "none") : "");
    }

    static void Collect(Transform t, List<string> labels, List<string> shownButtons, ref int count)
    {
        Text x = t.GetComponent<Text>();
        if (x != null)
            labels.Add($"{t.name} \"{x.text}\"");
        Button b = t.GetComponent<Button>();
        if (b != null && ++count > 0 && t.gameObject.activeInHierarchy)
            shownButtons.Add(b.interactable ? t.name : t.name + "(off)");
        for (int i = 0; i < t.childCount; i++)
            Collect(t.GetChild(i), labels, shownButtons, ref count);
    }
}
