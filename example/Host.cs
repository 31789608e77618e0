// Unity's part at run time: boots the build, runs frames, feeds keys and clicks, reports the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const int FramesPerSecond = 60;

    /// <summary>Registers the scenes, loads scene 0 and runs frames until the title screen is up.</summary>
    public static void Boot(float maxSeconds = 60)
    {
        Scenes.Register();
        Engine.LoadScene(0);
        RunUntil(() => GameManager.Instance != null && GameManager.Instance.CurrentState == GameManager.GameState.titlescreen, maxSeconds);
    }

    public static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (int frame = 0; frame < maxSeconds * FramesPerSecond && !done(); frame++)
        {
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
            case "click":
                Click(words[1], words.Skip(2).ToArray());
                Engine.Step();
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
        if (button != null && button.IsInteractable())
        {
            button.onClick.Invoke();
            var call = target.GetComponent<PersistentCall>();
            if (call != null)
            {
                Call(call.GetComponentInParent<Menu>(), call.method, args);
            }
        }
        foreach (var handler in target.GetComponents<ISubmitHandler>())
        {
            if (!(handler is Selectable))
            {
                handler.OnSubmit(new BaseEventData());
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
        var manager = MenuManager.Instance;
        if (manager == null)
        {
            return new Menu[0];
        }
        return ((Stack<Menu>)manager.Get("menuStack")).Where(menu => menu != null).ToArray();
    }

    public static string Status()
    {
        var game = GameManager.Instance;
        var level = game?.ActiveLevelObjectHandler;
        var player = game?.MainPlayerRef;
        var top = OpenMenus().FirstOrDefault();
        return string.Format(CultureInfo.InvariantCulture, "state={0} level={1} frame={2} player={3} menu={4}",
            game != null ? game.CurrentState.ToString() : "none",
            level != null ? level.levelId : "none",
            level != null ? level.CurrentFrame : -1,
            player != null ? Format(player.transform.position) : "none",
            top != null ? top.GetType().Name : "none");
    }

    static string Format(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##}", v.x, v.y, v.z);
    }
}
