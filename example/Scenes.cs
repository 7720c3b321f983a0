// The engine's part: what the Unity project's prefabs and scenes hold, built with blank placeholder art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Host
{
    // The scene's root objects, in the order they wake; clicks and tests look for objects under them.
    public static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Placeholder art is cut from this one 64 by 128 texture: each sprite takes a rectangle of the
    /// requested size from its lower left corner.
    /// </summary>
    static readonly Texture2D blank = new Texture2D(64, 128);
    /// <summary>
    /// Caches effect prefabs by resource path, so each effect is registered once and every later
    /// request for the same path gets the same transform.
    /// </summary>
    static readonly Dictionary<string, Transform> fx = new Dictionary<string, Transform>();
    /// <summary>
    /// Set by the first RegisterAssets call, so later scene builds reuse the prefabs and clips
    /// already registered instead of registering them again.
    /// </summary>
    static bool registered;

    static Sprite Spr(float w, float h)
    {
        // The pivot at (0.5, 0.5) centres each sprite on its object's position.
        return Sprite.Create(blank, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    }

    static AudioClip Clip(string name)
    {
        // 22050 samples of one channel at 44100 Hz make a silent clip half a second long, created
        // unstreamed.
        return AudioClip.Create(name, 22050, 1, 44100, false);
    }

    static GameObject Node(GameObject parent, string name, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        // Passing false keeps the local frame, so the position set next is relative to the parent.
        // For example, Node(map, "P1_SPAWN", -200, -200) sits 200 units left of and below the
        // map's origin.
        g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // A prefab leaves the scene before its parts are added, so none of them wakes.
    static GameObject Prefab(string path)
    {
        // The object is named after the last path segment, so "Characters/PLAYER" gives "PLAYER",
        // while the full path is the key it is registered under.
        var g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, g);
        return g;
    }

    static Transform Fx(string path, bool oneShot)
    {
        // The oneShot choice counts only on the first request for a path. A cached effect keeps
        // whatever it was built with.
        if (!fx.TryGetValue(path, out Transform t))
        {
            GameObject g = Prefab(path);
            g.AddComponent<SpriteRenderer>().sprite = Spr(32, 32);
            if (oneShot)
            {
                // One-shot effects carry an AutoDestroyFX with a lifetime of half a second;
                // looping ones such as Effect/Ghost or Effect/UltAura get none.
                g.AddComponent<AutoDestroyFX>().lifeTime = 0.5f;
            }
            fx[path] = t = g.transform;
        }
        return t;
    }

    static AnimationClip Anim(string name, float length, string hit, params float[] times)
    {
        // Each time in times becomes one AnimationEvent that calls AtkEvent with hit as its
        // string. When no times are passed the clip has no events, which is how the plain clips
        // stay silent.
        return new AnimationClip
        {
            name = name, length = length,
            events = Array.ConvertAll(times, t => new AnimationEvent { time = t, functionName = "AtkEvent", stringParameter = hit })
        };
    }

    static RuntimeAnimatorController Controller(string name)
    {
        var clips = new List<AnimationClip>();
        // Each field of AnimationIndex is read as a static string and becomes one clip named by
        // its value. The tests run in order, and SUPER_ATK_DASH matches neither the ATK_COMBO_
        // prefix, SUPER_ATK nor DASH_ATK_, so it reaches its own branch, with ten events 0.05 s
        // apart from 0.05 to 0.5.
        foreach (FieldInfo f in typeof(AnimationIndex).GetFields())
        {
            string s = (string)f.GetValue(null);
            if (s.StartsWith("ATK_COMBO_") || s == "SUPER_ATK")
                clips.Add(Anim(s, 0.4f, s, 0.1f));
            else if (s.StartsWith("DASH_ATK_"))
                clips.Add(Anim(s, 0.4f, "DASH_ATK", 0.1f));
            else if (s == "SUPER_ATK_DASH")
                clips.Add(Anim(s, 0.5f, "SUPER_ATK_PUSH", 0.05f, 0.1f, 0.15f, 0.2f, 0.25f, 0.3f, 0.35f, 0.4f, 0.45f, 0.5f));
            else
                clips.Add(Anim(s, 0.5f, null));
        }
        // Base and Super are built from the same clip list and differ only in name.
        return new RuntimeAnimatorController(clips.ToArray()) { name = name };
    }

    static GameObject Skill(string path, string tag, float w, float h)
    {
        GameObject g = Prefab(path);
        g.tag = tag;
        // Skills use layer 8, while the fighters' hitboxes below use layers 9 and 10.
        g.layer = 8;
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    static Transform Part(GameObject beam, string name, float x)
    {
        GameObject g = Node(beam, name, x);
        g.AddComponent<SpriteRenderer>().sprite = Spr(40, 60);
        return g.transform;
    }

    static void Fighter(string path, bool p1)
    {
        GameObject g = Prefab(path);
        GameObject body = Node(g, "BODY");
        var sr = body.AddComponent<SpriteRenderer>();
        sr.sprite = Spr(60, 100);
        var ghost = body.AddComponent<GhostEffect>();
        ghost.ghostPrefabs = Fx("Effect/Ghost", false);
        ghost.spriteRenderer = sr;
        GameObject box = Node(g, "HITBOX");
        // The player's hitbox is on layer 9 and the NPC's on layer 10.
        box.layer = p1 ? 9 : 10;
        box.AddComponent<BoxCollider2D>().size = new Vector2(60, 100);
        box.AddComponent<HitboxArea>();
        // The cast gives the conditional a common type. Only the NPC also gets an AIControl.
        BaseCharacter c = p1 ? (BaseCharacter)g.AddComponent<PlayerControl>() : g.AddComponent<NpcControl>();
        if (!p1)
        {
            g.AddComponent<AIControl>();
        }
        // Each side's mask selects the other side's hitbox layer: the player gets 1 << 10 = 1024
        // (the NPC's layer), and the NPC gets 1 << 9 = 512.
        c.opMask = 1 << (p1 ? 10 : 9);
        c.atkRange = 80;
        var spam = g.AddComponent<FighterEffectSpam>();
        // The effect spawner and the GhostEffect share the same Effect/Ghost prefab, taken from
        // the cache.
        spam.ghostPrefab = ghost.ghostPrefabs;
        // One small effect per slot; the move, smoke, jump, smash and block effects are one-shots.
        foreach (FieldInfo f in typeof(FighterEffectSpam).GetFields())
        {
            if (f.FieldType == typeof(FighterEffectItem))
            {
                // Contains is case-sensitive, so "blockFxPrefab" does not match "FX" and has to be
                // named on its own.
                bool oneShot = f.Name.Contains("FX") || f.Name == "groundSmash" || f.Name == "blockFxPrefab";
                f.SetValue(spam, new FighterEffectItem { prefab = Fx("Effect/" + f.Name, oneShot) });
            }
        }
        g.AddComponent<AudioHandle>();
        g.AddComponent<Animator>();
        g.AddComponent<FighterMoveController2D>();
    }

    static void Map(string prefab)
    {
        GameObject g = Prefab("Map/" + prefab);
        g.AddComponent<SpriteRenderer>().sprite = Spr(1200, 600);
        var m = g.AddComponent<MapInfo>();
        // The bounds span 1200 units, the width of the map sprite. Both spawn points sit on the
        // ground line at y = -200, 200 units either side of the centre.
        m.left = -600;
        m.right = 600;
        m.sky = 400;
        m.ground = -200;
        m.p1SpawmPoint = Node(g, "P1_SPAWN", -200, -200).transform;
        m.p2SpawmPoint = Node(g, "P2_SPAWN", 200, -200).transform;
    }

    // Prefabs and placeholder assets under the paths that src/ and its data files load; registered once.
    public static void RegisterAssets()
    {
        if (registered)
            return;
        registered = true;
        // Registers one half-second clip for each SoundIndex name under "Sound/<name>", and one
        // 64-pixel avatar per fighter record under "Avatar/<image>".
        foreach (string s in Enum.GetNames(typeof(SoundIndex)))
            Resources.Register("Sound/" + s, Clip(s));
        foreach (ConfigFighterRecord f in ConfigDataManager.configFighter.records)
            Resources.Register("Avatar/" + f.image, Spr(64, 64));
        Resources.Register("Animator/Base", Controller("Base"));
        Resources.Register("Animator/Super", Controller("Super"));
        Fx("Effect/HitSpark", true);
        Fx("Effect/BigSpark", true);
        Fx("Effect/KiFlash", true);
        Fx("Effect/UltCharge", false);
        Fx("Effect/UltAura", false);
        // KiBlast and CounterKi share the KI_BLAST tag, a 20 by 20 box, speed 800 and lifetime 2;
        // only the attached component differs.
        foreach (string s in new[] { "KiBlast", "CounterKi" })
        {
            GameObject g = Skill("Skill/" + s, "KI_BLAST", 20, 20);
            g.AddComponent<SpriteRenderer>().sprite = Spr(20, 20);
            if (s == "KiBlast")
            {
                var k = g.AddComponent<KiBlast>();
                k.moveSpeed = 800;
                k.lifeTime = 2;
            }
            else
            {
                var k = g.AddComponent<CounterKi>();
                k.moveSpeed = 800;
                k.lifeTime = 2;
            }
        }
        // The beam's START, MID and END parts sit at x = 0, 40 and 80, and height matches the
        // collider's height: 60 for Kameha, 30 for FingerBeam.
        GameObject beam = Skill("Skill/Kameha", "KI_BEAM", 120, 60);
        var kb = beam.AddComponent<Kameha>();
        kb.startPoint = Part(beam, "START", 0);
        kb.midPoint = Part(beam, "MID", 40);
        kb.endPoint = Part(beam, "END", 80);
        kb.height = 60;
        kb.moveSpeed = 600;
        beam = Skill("Skill/FingerBeam", "KI_BEAM", 120, 30);
        var fb = beam.AddComponent<FingerBeam>();
        fb.startPoint = Part(beam, "START", 0);
        fb.midPoint = Part(beam, "MID", 40);
        fb.endPoint = Part(beam, "END", 80);
        fb.height = 30;
        fb.moveSpeed = 900;
        Fighter("Characters/PLAYER", true);
        Fighter("Characters/AI", false);
        // Registers one map prefab per battle-map record, at "Map/<prefab>".
        foreach (ConfigBattleMapRecord m in ConfigDataManager.configBattleMap.records)
            Map(m.prefab);
    }

    // Scene objects are built asleep under inactive roots and wake root by root, as a loaded scene does.
    static GameObject Root(string name)
    {
        var g = new GameObject(name);
        // Stays inactive until Wake. The order of roots is the order in which objects wake and in
        // which Click searches them.
        g.SetActive(false);
        roots.Add(g);
        return g;
    }

    static Text Label(GameObject parent, string name)
    {
        return Node(parent, name).AddComponent<Text>();
    }

    static Button Btn(GameObject parent, string name, UnityAction onClick = null)
    {
        var b = Node(parent, name).AddComponent<Button>();
        // Buttons built without a listener, such as BTN_MENU, BTN_RESUME and the task rows'
        // BTN_CLAIM, are wired, if at all, by their owners' code.
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    static HubInfo Hub(GameObject parent, string name)
    {
        var h = Node(parent, name).AddComponent<HubInfo>();
        h.hpBar = Node(h.gameObject, "HP_BAR").AddComponent<Image>();
        h.kiBar = Node(h.gameObject, "KI_BAR").AddComponent<Image>();
        h.avatar = Node(h.gameObject, "AVATAR").AddComponent<Image>();
        h.LBL_HP = Label(h.gameObject, "LBL_HP");
        h.LBL_KI = Label(h.gameObject, "LBL_KI");
        return h;
    }

    static void Common(bool sound)
    {
        // The engine and the root and watched lists are emptied first, so a second build in the
        // same process starts from nothing. The registered assets carry over.
        Engine.Reset();
        roots.Clear();
        watched.Clear();
        RegisterAssets();
        // DataManager is the first root, so it wakes before any object that reads it.
        Root("DataManager").AddComponent<DataManager>().isSoundOn = sound;
        var a = Root("AudioManager").AddComponent<AudioManager>();
        a.soundSource = a.gameObject.AddComponent<AudioSource>();
        a.musicSource = a.gameObject.AddComponent<AudioSource>();
        // Builds one clip for each name that Enum.GetNames returns for MenuSoundIndex and for
        // MusicIndex, in the order it returns them.
        a.soundClips = Array.ConvertAll(Enum.GetNames(typeof(MenuSoundIndex)), Clip);
        a.musicClips = Array.ConvertAll(Enum.GetNames(typeof(MusicIndex)), Clip);
    }

    static void Wake()
    {
        foreach (GameObject g in roots)
            g.SetActive(true);
    }

    // The battle scene; the menus that are not in src/ would have set the GameManager fields.
    public static void BuildBattle(GameMode mode, int player, int npc, int map, bool sound = true)
    {
        Common(sound);
        // The GameManager fields stand for the menu choices parsed in Run. Its root is added
        // before the GUI and managers, so it wakes before them.
        var gm = Root("GameManager").AddComponent<GameManager>();
        gm.gameMode = mode;
        gm.player = player;
        gm.npc = npc;
        gm.map = map;
        Root("AdsManager").AddComponent<AdsManager>();
        var gg = Root("GlobalGUI").AddComponent<GlobalGUI>();
        gg.loadBattle = Node(gg.gameObject, "LoadBattle").AddComponent<LoadBattle>();
        gg.loadMainMenu = Node(gg.gameObject, "LoadMainMenu").AddComponent<LoadMainMenu>();
        Root("Main Camera").AddComponent<CameraFxHandle>();
        var gui = Root("InGameGUI").AddComponent<InGameGUI>();
        GameObject ui = gui.gameObject;
        gui.p1Hub = Hub(ui, "HUB_P1");
        gui.p2Hub = Hub(ui, "HUB_P2");
        // The push button is a touch control: a tap presses SCREEN_TAB for one frame.
        gui.pushBtn = Btn(ui, "BTN_PUSH", () => Press("SCREEN_TAB")).gameObject;
        gui.BTN_MENU = Btn(ui, "BTN_MENU");
        gui.menuBtn = gui.BTN_MENU.gameObject;
        gui.pausePanel = Node(ui, "PausePanel");
        gui.BTN_RESUME = Btn(gui.pausePanel, "BTN_RESUME");
        gui.readyFx = Node(ui, "READY");
        gui.fightFx = Node(ui, "FIGHT");
        RewardView rv = gui.rewardView = Node(ui, "RewardView").AddComponent<RewardView>();
        GameObject r = rv.gameObject;
        rv.LBL_TITLE = Label(r, "LBL_TITLE");
        rv.LBL_ZENIE = Label(r, "LBL_ZENIE");
        rv.LBL_REWARD = Label(r, "LBL_REWARD");
        rv.LBL_BONUS = Label(r, "LBL_BONUS");
        rv.BTN_CLAIM = Btn(r, "BTN_CLAIM", rv.OnClaim).gameObject;
        rv.BTN_CLAIM_ADS = Btn(r, "BTN_CLAIM_ADS", rv.OnClaimAds).gameObject;
        rv.BTN_MAIN_MENU = Btn(r, "BTN_MAIN_MENU", rv.OnMainMenu).gameObject;
        rv.BTN_REPLAY = Btn(r, "BTN_REPLAY", rv.OnReplay).gameObject;
        // These start hidden, so they show only when the battle code turns them on. Hiding them
        // before Wake means none is active when its root wakes.
        foreach (GameObject g in new[] { gg.loadMainMenu.gameObject, gui.pushBtn, gui.menuBtn, gui.pausePanel, gui.readyFx, gui.fightFx, r })
            g.SetActive(false);
        // Poll prints a line whenever one of these views appears, changes or hides.
        watched.AddRange(new[] { gui.readyFx, gui.fightFx, gui.pausePanel, r });
        // InGameManager is the last root, so it wakes after every object it might look up.
        Root("InGameManager").AddComponent<InGameManager>();
        Wake();
    }

    // The main-menu scene: the daily task panel opens and the help view shows over the main view.
    public static void BuildMenu(bool sound = true)
    {
        Common(sound);
        GameObject canvas = Root("Canvas");
        var main = Node(canvas, "MainView").AddComponent<View>();
        var help = Node(canvas, "HelpView").AddComponent<HelpView>();
        Btn(help.gameObject, "BTN_CLOSE", help.OnClose);
        GameObject p = Node(canvas, "DailyTaskPanel");
        p.AddComponent<RectTransform>();
        var panel = p.AddComponent<DailyTaskPanel>();
        var rows = new List<DailyTaskItem>();
        // One row per daily mission, named TASK_1, TASK_2 and so on. Every row has a BTN_CLAIM,
        // which is why clicks on it need a path such as TASK_2/BTN_CLAIM.
        for (int i = 0; i < ConfigDataManager.configDailyMission.records.Count; i++)
        {
            var it = Node(p, "TASK_" + (i + 1)).AddComponent<DailyTaskItem>();
            it.LBL_TASK_DESCRIPTION = Label(it.gameObject, "LBL_TASK_DESCRIPTION");
            it.LBL_REWARD = Label(it.gameObject, "LBL_REWARD");
            it.LBL_TASK_PROGRESS = Label(it.gameObject, "LBL_TASK_PROGRESS");
            it.LBL_CLAIM = Label(it.gameObject, "LBL_CLAIM");
            it.BTN_CLAIM = Btn(it.gameObject, "BTN_CLAIM");
            rows.Add(it);
            watched.Add(it.gameObject);
        }
        panel.dailyTaskList = rows.ToArray();
        // Both views are hidden before waking and watched from the start, so Poll reports their
        // first showing as a change.
        main.gameObject.SetActive(false);
        help.gameObject.SetActive(false);
        watched.AddRange(new[] { main.gameObject, help.gameObject });
        Wake();
        // The main view is switched in first and the tasks are checked before the panel opens. The
        // help view is switched in last, so it ends up over the main view.
        ViewManager.SwitchView(main);
        panel.CheckDailyTask();
        panel.Open();
        ViewManager.SwitchView(help);
    }
}
