// Unity's part at run time: boots the build, runs frames, feeds keys and clicks, reports the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const int FramesPerSecond = 60;

    /// <summary>Registers the scenes, loads scene 0 and runs frames until the title level has assembled.</summary>
    public static void Boot(float maxSeconds = 30)
    {
        bool onTitle = false;
        GameManager.GameStateChangeDelegate titleReached = (prev, current) => onTitle |= prev == GameManager.GameState.loading && current == GameManager.GameState.titlescreen;
        GameManager.OnGameStateChange += titleReached;
        Scenes.Register();
        Engine.LoadScene(0);
        string scene = null;
        bool bank = false;
        RunUntil(() =>
        {
            // Boot milestones, as the player's log shows them.
            if (!bank && FMODUnity.RuntimeManager.HasBankLoaded(Scenes.MasterBank))
            {
                bank = true;
                Debug.LogFormat("Bank {0} loaded", Scenes.MasterBank);
            }
            if (SceneManager.GetActiveScene().path != scene)
            {
                scene = SceneManager.GetActiveScene().path;
                Debug.LogFormat("Scene {0} ({1}) active", SceneManager.GetActiveScene().name, scene);
            }
            return onTitle;
        }, maxSeconds);
        GameManager.OnGameStateChange -= titleReached;
    }

    /// <summary>Runs frames until done, or until both maxSeconds of game time and of real time have passed
    /// (the level files load on a thread in real time).</summary>
    public static void RunUntil(Func<bool> done, float maxSeconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 0; !done(); frame++)
        {
            if (frame >= maxSeconds * FramesPerSecond && clock.Elapsed.TotalSeconds >= maxSeconds)
            {
                break;
            }
            Engine.Step();
        }
    }

    public static void Wait(float seconds)
    {
        for (int frame = 0; frame < Mathf.RoundToInt(seconds * FramesPerSecond); frame++)
        {
            Engine.Step();
        }
    }

    /// <summary>Holds these keys for one frame, then releases them.</summary>
    public static void Press(params KeyCode[] keys)
    {
        Engine.SetHeldKeys(keys);
        Engine.Step();
        Engine.SetHeldKeys(new KeyCode[0]);
    }

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "hold":
                Engine.SetHeldKeys(words.Skip(2).Select(word => Enum.Parse<KeyCode>(word, true)).ToArray());
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                Engine.SetHeldKeys(new KeyCode[0]);
                break;
            case "click":
                // Menu.Method takes arguments after it; any other name may contain spaces.
                if (words[1].Contains('.'))
                {
                    Click(words[1], words.Skip(2).ToArray());
                }
                else
                {
                    Click(string.Join(" ", words.Skip(1)));
                }
                Engine.Step();
                break;
            case "chat":
                // A chat line from a named user, posted in the chat client's channel.
                TwitchLib.Client.TwitchClient.PostChatMessage((string)Object.FindObjectOfType<TwitchClient>().Get("channelName"), words[1], string.Join(" ", words.Skip(2)));
                Engine.Step();
                break;
            case "midi":
                // midi note|off|knob <channel 1-16> <note or knob> [velocity or value, 0..1]
                var channel = (MidiJack.MidiChannel)(int.Parse(words[2]) - 1);
                float value = words.Length > 4 ? float.Parse(words[4], CultureInfo.InvariantCulture) : 1f;
                if (words[1] == "note")
                {
                    MidiJack.MidiMaster.InjectNoteOn(channel, int.Parse(words[3]), value);
                }
                else if (words[1] == "off")
                {
                    MidiJack.MidiMaster.InjectNoteOff(channel, int.Parse(words[3]));
                }
                else
                {
                    MidiJack.MidiMaster.InjectKnob(channel, int.Parse(words[3]), value);
                }
                Engine.Step();
                break;
            case "show":
                Show(string.Join(" ", words.Skip(1)));
                break;
            default:
                Press(words.Select(word => Enum.Parse<KeyCode>(word, true)).ToArray());
                break;
        }
        return true;
    }

    /// <summary>A pointer click on the named object, or Menu.Method on an open menu.</summary>
    public static void Click(string name, params string[] args)
    {
        int dot = name.IndexOf('.');
        if (dot > 0)
        {
            var menu = OpenMenus().FirstOrDefault(open => open.GetType().Name == name.Substring(0, dot));
            if (menu == null)
            {
                Debug.LogWarningFormat("No open menu {0}", name.Substring(0, dot));
                return;
            }
            Call(menu, name.Substring(dot + 1), args);
            return;
        }
        var target = GameObject.Find(name);
        if (target == null)
        {
            Debug.LogWarningFormat("No object named {0}", name);
            return;
        }
        var button = target.GetComponent<Button>();
        if (button != null)
        {
            if (!button.IsInteractable())
            {
                return;
            }
            button.OnPointerClick(new PointerEventData(EventSystem.current));
            var call = target.GetComponent<PersistentCall>();
            if (call != null)
            {
                Call(call.GetComponentInParent<Menu>(), call.method, args);
            }
            return;
        }
        foreach (var handler in target.GetComponents<ISubmitHandler>())
        {
            handler.OnSubmit(new BaseEventData(EventSystem.current));
        }
    }

    /// <summary>Prints what the named object and its active children show: their texts and materials.</summary>
    public static void Show(string name)
    {
        var target = GameObject.Find(name);
        if (target == null)
        {
            Debug.LogWarningFormat("No object named {0}", name);
            return;
        }
        foreach (var child in target.GetComponentsInChildren<Transform>())
        {
            string path = child.name;
            for (var parent = child.parent; child != target.transform && parent != target.transform; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            var text = child.GetComponent<Text>();
            var textMesh = child.GetComponent<TextMesh>();
            var renderer = child.GetComponent<Renderer>();
            if (text != null || textMesh != null)
            {
                Console.WriteLine("{0}: {1}", path, text != null ? text.text : textMesh.text);
            }
            else if (renderer != null)
            {
                Console.WriteLine("{0}: {1}", path, string.Join(",", renderer.sharedMaterials.Select(material => material.name)));
            }
        }
    }

    static void Call(object target, string method, string[] args)
    {
        var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
            .First(candidate => candidate.Name == method && candidate.GetParameters().Length == args.Length);
        var parameters = info.GetParameters();
        var values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
        }
        info.Invoke(info.IsStatic ? null : target, values);
    }

    /// <summary>The menu stack, top first.</summary>
    public static Menu[] OpenMenus()
    {
        var manager = Object.FindObjectOfType<MenuManager>();
        if (manager == null)
        {
            return new Menu[0];
        }
        return ((Stack<Menu>)manager.Get("menuStack")).Where(menu => menu != null).ToArray();
    }

    public static string Status()
    {
        var game = Object.FindObjectOfType<GameManager>();
        var level = game?.ActiveLevelObjectHandler;
        var player = game?.MainPlayerRef;
        var top = OpenMenus().FirstOrDefault();
        // The main player first, then each other player who joined.
        var others = Object.FindObjectOfType<PlayerManager>()?.GetAllPlayers().Where(other => other.gameObject != player)
            .Select(other => ";" + Format(other.transform.position));
        return string.Format(CultureInfo.InvariantCulture, "state={0} level={1} frame={2} player={3} menu={4}",
            game != null ? game.CurrentState.ToString() : "none",
            level != null ? level.levelId : "none",
            level != null ? level.CurrentFrame : -1,
            player != null ? Format(player.transform.position) + string.Concat(others) : "none",
            top != null ? top.GetType().Name : "none");
    }

    static string Format(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##}", v.x, v.y, v.z);
    }
}
