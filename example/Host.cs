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
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 0; frame < Mathf.RoundToInt(seconds * FramesPerSecond); frame++)
        {
            // A web request is answered within the frame: the next frame waits for it (up to 10 s in all).
            while (Engine.WebRequestsInFlight && clock.Elapsed.TotalSeconds < 10)
            {
                System.Threading.Thread.Sleep(1);
            }
            Engine.Step();
        }
    }

    /// <summary>Holds these keys for one frame, then releases them. A key still down from the frame before is
    /// let up for a frame first, so that pressing it again is a new press.</summary>
    public static void Press(params KeyCode[] keys)
    {
        if (keys.Any(Input.GetKey))
        {
            Engine.Step();
        }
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
        // An exception while a command is handled is logged and the host goes on, as the frame loop does.
        try
        {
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
                case "joystick":
                    Joystick(words.Skip(1).ToArray());
                    break;
                case "swipe":
                    var points = words.Skip(1).Select(word => float.Parse(word, CultureInfo.InvariantCulture)).ToArray();
                    Swipe(new Vector2(points[0], points[1]), new Vector2(points[2], points[3]));
                    break;
                case "type":
                    // Types into the selected InputField, replacing its text, as a player does after selecting it.
                    var field = EventSystem.current.currentSelectedGameObject?.GetComponent<InputField>();
                    if (field != null)
                    {
                        field.text = line.Trim().Substring(words[0].Length).Trim();
                    }
                    Engine.Step();
                    break;
                case "show":
                    if (words.Length == 1)
                    {
                        Console.WriteLine(Show());
                    }
                    else
                    {
                        Show(string.Join(" ", words.Skip(1)));
                    }
                    break;
                case "inspect":
                    Inspect(words[1], words[2], words.Skip(3).ToArray());
                    Engine.Step();
                    break;
                default:
                    Press(words.Select(word => Enum.Parse<KeyCode>(word, true)).ToArray());
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return true;
    }

    /// <summary>joystick connect | joystick disconnect &lt;id&gt; | joystick &lt;id&gt; &lt;Button&gt; [&lt;Button&gt;…] (held for one frame).</summary>
    static void Joystick(string[] args)
    {
        switch (args[0])
        {
            case "connect":
                Debug.LogFormat("Joystick {0} connected", Rewired.JoystickDevices.Connect().id);
                break;
            case "disconnect":
                Rewired.JoystickDevices.Disconnect(int.Parse(args[1]));
                break;
            default:
                int id = int.Parse(args[0]);
                Rewired.JoystickDevices.SetHeldButtons(id, args.Skip(1));
                Engine.Step();
                Rewired.JoystickDevices.SetHeldButtons(id, new string[0]);
                break;
        }
        Engine.Step();
    }

    /// <summary>A finger put down at from, moved to to and lifted, a frame each.</summary>
    public static void Swipe(Vector2 from, Vector2 to)
    {
        foreach (var touch in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
        {
            Engine.SetTouches(new Touch { phase = touch.Item1, position = touch.Item2 });
            Engine.Step();
        }
        Engine.SetTouches();
        Engine.Step();
    }

    /// <summary>What the top menu shows: its active texts in order, the selected one marked with &gt;, a toggle's
    /// state as [x] or [ ], a slider's value after =.</summary>
    public static string Show()
    {
        var top = OpenMenus().FirstOrDefault();
        if (top == null)
        {
            return "(no menu)";
        }
        var selected = EventSystem.current.currentSelectedGameObject;
        return string.Join(" | ", top.GetComponentsInChildren<Text>().Where(text => text.enabled && !string.IsNullOrEmpty(text.text)).Select(text =>
        {
            var widget = text.GetComponentInParent<Selectable>();
            var toggle = widget as Toggle;
            var slider = widget as Slider;
            return (widget != null && widget.gameObject == selected ? ">" : "") + (toggle != null ? (toggle.isOn ? "[x] " : "[ ] ") : "")
                + text.text + (slider != null ? string.Format(CultureInfo.InvariantCulture, " = {0:0.##}", slider.value) : "");
        }));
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
            // A list's rows are clones of one prefab: find the entry by the label it shows.
            target = Object.FindObjectsOfType<Text>().Where(label => label.text == name)
                .Select(label => label.GetComponentInParent<Selectable>()).FirstOrDefault(selectable => selectable != null)?.gameObject;
        }
        if (target == null)
        {
            Debug.LogWarningFormat("No object named {0}", name);
            return;
        }
        // A pointer press selects what it presses, as the input module does.
        var selectable = target.GetComponent<Selectable>();
        if (selectable != null && selectable.IsInteractable())
        {
            EventSystem.current.SetSelectedGameObject(target);
        }
        // A click on a text field only selects it for typing.
        if (target.GetComponent<InputField>() != null)
        {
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

    /// <summary>The inspector's part: on the named object, from a component through fields and properties
    /// (Component.member.…), calls the method at the end of the path (an inspector button) or sets the field
    /// there to the argument. A task's error goes to the log.</summary>
    public static void Inspect(string name, string path, params string[] args)
    {
        var parts = path.Split('.');
        object target = GameObject.Find(name)?.GetComponents<Component>().FirstOrDefault(component => component.GetType().Name == parts[0]);
        if (target == null)
        {
            Debug.LogWarningFormat("No {0} on an object named {1}", parts[0], name);
            return;
        }
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        for (int i = 1; i < parts.Length - 1; i++)
        {
            var type = target.GetType();
            target = type.GetProperty(parts[i], Members)?.GetValue(target) ?? type.GetField(parts[i], Members).GetValue(target);
        }
        var last = parts[parts.Length - 1];
        if (target.GetType().GetMethods(Members).Any(method => method.Name == last))
        {
            (Call(target, last, args) as System.Threading.Tasks.Task)?.WrapErrors();
            return;
        }
        var field = target.GetType().GetField(last, Members);
        field.SetValue(target, Convert.ChangeType(args[0], field.FieldType, CultureInfo.InvariantCulture));
    }

    public static object Call(object target, string method, string[] args)
    {
        var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
            .First(candidate => candidate.Name == method && candidate.GetParameters().Length == args.Length);
        var parameters = info.GetParameters();
        var values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
        }
        return info.Invoke(info.IsStatic ? null : target, values);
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
        return string.Format(CultureInfo.InvariantCulture, "state={0} level={1} frame={2} player={3} menu={4}",
            game != null ? game.CurrentState.ToString() : "none",
            level != null ? level.levelId : "none",
            level != null ? level.CurrentFrame : -1,
            player != null ? Format(player.transform.position) + OtherPlayers(player.GetComponent<PlayerBehavior>()) : "none",
            top != null ? top.GetType().Name : "none");
    }

    /// <summary>";id:x,y,z" for every player besides the main one.</summary>
    static string OtherPlayers(PlayerBehavior main)
    {
        return string.Concat(PlayerManager.Instance.GetAllPlayers().Where(other => other != main)
            .Select(other => string.Format(CultureInfo.InvariantCulture, ";{0}:{1}", other.PlayerId, Format(other.transform.position))));
    }

    /// <summary>What the level editor shows: its cursor, selection and labels; null while no editor is open.</summary>
    public static string EditorStatus()
    {
        var editor = GameManager.Instance != null ? GameManager.Instance.LevelEditorRef : null;
        if (editor == null || !Menu<LevelEditorUI>.IsOpen)
        {
            return null;
        }
        var level = editor.GetComponent<LevelObjectHandler>();
        var labels = Menu<LevelEditorUI>.Instance.GetComponentsInChildren<LevelEditorUIElement>()
            .Select(element => element.GetComponent<Text>()).Where(text => text != null).Select(text => text.text);
        var frames = level.TimelinesDict.Values.Select(timeline => timeline.transform.childCount);
        return string.Format(CultureInfo.InvariantCulture, "editor cursor={0} timeline={1} frame={2}/{3} frames={4} blocks={5} status={6} labels={7}",
            Format(editor.CurrentCursorPosition), editor.CurrentTimeline, editor.CurrentFrame, editor.CurrentTimelineLength, string.Join(",", frames),
            level.gameObject.GetComponentsInChildren<LevelObject>(true).Length, level.levelData.status, string.Join("|", labels));
    }

    static string Format(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##}", v.x, v.y, v.z);
    }
}
