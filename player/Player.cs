// The start: does Unity's part for the game's classes. It builds the scenes that the code loads from their root
// placeholder prefabs (src/Resources/Scenes/...) or root classes, runs frames, and takes the player's typed lines:
//   tap <Class>[#n].<method> [argument]   call that public method on the live, active instance (#n: the n-th, from 0); refused
//                                         when a placeholder's UIButton names it there and that button is hidden or disabled
//   wait <seconds>                        run frames for that much time, at the pace of the clock
//   show                                  print the scene, the open popups and the text of the active labels
//   drag <Class>[#n] <Class>[#n][.field]  press on the first, start its drag, move the pointer onto the second, release
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    /// <summary>
    /// Each scene name maps to the resource roots that Build instantiates, in order, each list
    /// starting with the shared UI root; a name missing here makes Build throw
    /// KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        ["Intro"] = new[] { "Scenes/UI", "Scenes/IntroUI" },
        ["Title"] = new[] { "Scenes/UI", "Scenes/TitleUI" },
        ["Game"] = new[] { "Scenes/UI", "Scenes/Game" },
        ["TimeAttackGameLayer"] = new[] { "Scenes/UI", "Scenes/TimeAttackGameLayer" },
        ["PvpGameLayer"] = new[] { "Scenes/UI", "Scenes/PvpGameLayer" },
    };

    public static void Start(string scene = null)
    {
        // The builder is set before LoadScene so that this first load, like every later one, goes
        // through Build.
        SceneManager.SceneBuilder = Build;
        // With no scene given, a saved intro flag of 1 picks Title; anything else, including an
        // unset key (GetInt's default 0), picks Intro.
        SceneManager.LoadScene(scene ?? (PlayerPrefs.GetInt(Config.SAVE_INTRO_COMPLETE_KEY) == 1 ? "Title" : "Intro"));
        // One frame runs so that the new scene's objects have started before the first typed line.
        Frames.Step();
    }

    static void Build(string scene)
    {
        foreach (string root in Scenes[scene])
        {
            GameObject prefab = Resources.Load<GameObject>(root);
            // A root with no prefab resource becomes a new prefab that carries the class
            // Prefabs.FindType resolves from the path; if no class resolves, it throws.
            if (prefab == null)
            {
                prefab = Resources.CreatePrefab(root);
                prefab.AddComponent(Prefabs.FindType(root) ?? throw new ArgumentException("No prefab or class " + root));
                Prefabs.FillBlanks(prefab);
            }
            // The clone takes the prefab's name, so the paths that PathOf prints begin with it.
            UnityEngine.Object.Instantiate(prefab).name = prefab.name;
        }
    }

    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Each line is echoed before its output, so the transcript pairs every command with
            // its result.
            output.WriteLine("> " + line);
            try
            {
                output.Write(Command(line));
            }
            catch (Exception e)
            {
                // A failing line prints an error and the loop goes on; the exception that
                // method.Invoke wraps is unwrapped through InnerException to show the game's own
                // message.
                output.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        Frames.Quit();
    }

    public static string Command(string line)
    {
        // At most three words, so a tap's argument keeps its spaces: "tap Shop.Buy big box" passes
        // "big box". A command with too few words throws, and Run reports it.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are comments and print nothing.
        if (words.Length == 0 || words[0].StartsWith("#")) return string.Empty;
        switch (words[0])
        {
            case "tap":
                Tap(words[1], words.Length > 2 ? words[2] : null);
                Frames.Step();
                return string.Empty;
            case "wait":
                // Invariant culture, so "0.5" parses the same under any locale.
                Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                return string.Empty;
            case "show":
                return Show();
            case "drag":
                Drag(words[1], words[2]);
                return string.Empty;
        }
        throw new ArgumentException("unknown command " + words[0]);
    }

    // Frames at the pace of the wall clock, which the game's own timers read.
    static void Wait(float seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (float done = 0f; done < seconds; )
        {
            // Steps are at most 1/30 s; "wait 0.1" runs three steps, the last clipped to whatever
            // time remains.
            float dt = Math.Min(1f / 30f, seconds - done);
            Frames.Step(dt);
            done += dt;
            // When frames run ahead of real time, the thread sleeps the difference; a slow frame
            // is not made up.
            double ahead = done - clock.Elapsed.TotalSeconds;
            if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
    }

    public static void Tap(string target, string argument = null)
    {
        int dot = target.LastIndexOf('.');
        // The method name follows the last dot, and the part before it, e.g. "Shop#1", picks the
        // instance; a target with no dot makes Substring throw.
        string className = target.Substring(0, dot).Split('#')[0], methodName = target.Substring(dot + 1);
        Component live = Live(target.Substring(0, dot));
        Type type = Prefabs.FindType(className);
        // Matches by name and parameter count only: none without an argument, one with it; among
        // overloads with the same count, the first that GetMethods returns wins.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1))
            ?? throw new ArgumentException("no public method " + methodName + " on " + className);
        // Inactive buttons are searched too, so a hidden one still counts; a button names the
        // method when an onClick delegate targets this very instance with that method name.
        UIButton[] buttons = UnityEngine.Object.FindObjectsOfType<UIButton>(true).Where(b => b.onClick.Any(d => d.target == live && d.methodName == methodName)).ToArray();
        // A method that no button names is called freely; otherwise at least one of its buttons
        // must be active in the hierarchy and have no dhUIButton or an enabled one. The error
        // describes only the first button.
        if (buttons.Length > 0 && !buttons.Any(b => b.gameObject.activeInHierarchy && (!b.GetComponent<dhUIButton>() || b.GetComponent<dhUIButton>().Enabled)))
            throw new ArgumentException("button " + PathOf(buttons[0].transform) + " of " + className + "." + methodName + " is " + (buttons[0].gameObject.activeInHierarchy ? "disabled" : "hidden"));
        object[] args = argument == null ? new object[0] : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        method.Invoke(live, args);
    }

    // The pointer as NGUI and Input see it: pressed on the source, its drag started, moved onto the target over a few frames, released.
    static void Drag(string from, string to)
    {
        Component source = Live(from), target = Live(to.Split('.')[0]);
        // GetField without binding flags finds only public fields; "Garage#0.slot" drags onto the
        // component held in that field.
        if (to.Contains(".")) target = (Component)target.GetType().GetField(to.Split('.')[1]).GetValue(target);
        Vector3 start = Camera.main.WorldToScreenPoint(source.transform.position), end = Camera.main.WorldToScreenPoint(target.transform.position);
        Input.mousePosition = start;
        Input.SetMouseButton(0, true);
        source.SendMessage("onPress", SendMessageOptions.DontRequireReceiver);
        source.SendMessage("onDragStart", SendMessageOptions.DontRequireReceiver);
        // The pointer moves after each step, reaching the target at i = 5, and the frame after the
        // loop sees it there before release.
        for (int i = 1; i <= 5; i++)
        {
            Frames.Step();
            Input.mousePosition = Vector3.Lerp(start, end, i / 5f);
        }
        Frames.Step();
        Input.SetMouseButton(0, false);
        source.SendMessage("onRelease", SendMessageOptions.DontRequireReceiver);
        Frames.Step();
    }

    static Component Live(string name)
    {
        // #n counts from 0, and no # means the first; a non-numeric n makes int.Parse throw.
        int hash = name.IndexOf('#'), index = hash < 0 ? 0 : int.Parse(name.Substring(hash + 1));
        Type type = Prefabs.FindType(hash < 0 ? name : name.Substring(0, hash)) ?? throw new ArgumentException("no class " + name);
        // Only objects active in the hierarchy count, and sorting by instance ID gives #n a fixed
        // order.
        Component[] live = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.GetInstanceID()).ToArray();
        return index < live.Length ? live[index] : throw new ArgumentException("no active " + name);
    }

    static object Convert(string text, Type type)
    {
        // Enums parse by member name; other types go through ChangeType with invariant culture, so
        // "1.5" becomes a float.
        if (type.IsEnum) return Enum.Parse(type, text);
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string Show()
    {
        var text = new System.Text.StringBuilder();
        text.AppendLine("scene: " + SceneManager.ActiveSceneName);
        // Destroyed entries left on the popup stack fail Unity's bool test and are skipped.
        text.AppendLine("popups: " + string.Join(", ", PopupUI.popupStack.Where(p => p).Select(p => p.popupType)));
        // FindObjectsOfType without true returns active objects only; newlines are escaped so that
        // each label prints on one line.
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>().OrderBy(l => l.GetInstanceID()))
            if (!string.IsNullOrEmpty(label.text))
                text.AppendLine(PathOf(label.transform) + ": " + label.text.Replace("\n", "\\n"));
        // Active slots are grouped by their parent, one line per parent. Each slot prints "lock",
        // its car's id (with "(racing)" while the car's status is Play), "-" when empty, or
        // otherwise "box".
        foreach (var slots in UnityEngine.Object.FindObjectsOfType<CarSlot>().Where(s => s.gameObject.activeInHierarchy).OrderBy(s => s.GetInstanceID()).GroupBy(s => s.transform.parent))
            text.AppendLine(PathOf(slots.Key) + " cars: " + string.Join(" ", slots.Select(s => s.isLock ? "lock" : s.car ? s.car.Data.id + (s.car.Status == CarStatus.Play ? "(racing)" : "") : s.isEmpty ? "-" : "box")));
        return text.ToString();
    }

    static string PathOf(Transform t)
    {
        // Recurses to the root, giving "Root/Child/Label".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
