using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>Does Unity's part for the game: loads the first scene, runs frames and passes the player's
/// typed commands (tap, hold, drag, back, wait, show, quit) to the game.</summary>
public class GameHost
{
    readonly TextWriter m_output;

    public GameHost(TextWriter output)
    {
        m_output = output;
        // Plain log lines print as they are; warnings and errors get their LogType in front, as in
        // "Error: text".
        Debug.Output = (type, text) => m_output.WriteLine(type == LogType.Log ? text : type + ": " + text);
    }

    /// <summary>Starts the game afresh in this process, on the first scene (or the scene named), and runs its first frame.</summary>
    public void Start(string scene = null)
    {
        // Game statics are reset before the engine loop and the first scene, so components that
        // wake in that scene see first values.
        ResetGameState(Assembly.Load("Game"));
        EngineLoop.Reset();
        EngineLoop.SceneNames = Scenes.BuildOrder;
        EngineLoop.SceneLoader = Scenes.Load;
        EngineLoop.LoadScene(scene ?? Scenes.First);
        EngineLoop.Tick();
    }

    static bool s_startedBefore;

    // The game keeps its state in static fields (its singletons and tables), as a Unity player does for
    // the life of the process: a later start in the same process gives every static field of the game's
    // own classes its first value again (default, then the class's static initializer run anew).
    static unsafe void ResetGameState(Assembly game)
    {
        // On the first start in a process every static already holds its first value, so nothing
        // is reset.
        if (!s_startedBefore) { s_startedBefore = true; return; }
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Open generic types are skipped because their static fields can't be set without type
        // arguments.
        foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            // Constants and init-only fields are not set here. A type with no other static field
            // is skipped whole, and its initializer is not run again.
            FieldInfo[] fields = type.GetFields(statics).Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
            if (fields.Length == 0) continue;
            foreach (FieldInfo field in fields)
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            // The runtime runs a static constructor only once per process, so it is called here
            // through its function pointer. It runs after this type's fields are cleared, but
            // possibly before the fields of types that come later in GetTypes order.
            if (type.TypeInitializer != null)
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }

    /// <summary>Reads commands, one a line, until quit or the end of the input.</summary>
    public void Run(TextReader input)
    {
        string line;
        // A quit the game asks for stops reading before the next line. Stop runs whether reading
        // ends on quit, on a false Execute or at the end of input.
        while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
            if (!Execute(line)) break;
        Stop();
    }

    /// <summary>Ends the game as Unity does on quit: the player's state is saved.</summary>
    public void Stop()
    {
        // DontRequireReceiver lets objects without OnApplicationQuit pass silently. Prefs are
        // saved after the handlers, so what they write is kept.
        foreach (GameObject root in EngineLoop.Roots())
            root.BroadcastMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one command; false once the game is to end.</summary>
    public bool Execute(string line)
    {
        // The line splits into at most two words: the command and the rest, so paths can hold
        // spaces. Blank lines and lines starting with "#" do nothing.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // Seconds are read in the invariant culture, so "0.5" works under any locale. A
                // bad number throws.
                EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "show":
                m_output.Write(Show(rest));
                break;
            case "tap":
                Touch(rest, Vector2.zero);
                break;
            case "hold":
                // The last word is the seconds: "hold UI/Button 2" holds "UI/Button" for 2
                // seconds.
                int cut = rest.LastIndexOf(' ');
                if (cut < 0) { m_output.WriteLine("hold takes an object path and seconds"); break; }
                Touch(rest.Substring(0, cut), Vector2.zero, float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
                break;
            case "back":
                // The device's back key (Escape, as Unity reads Android's), down for a frame.
                Input.SetKey(KeyCode.Escape, true);
                // One frame sees the key down and the next sees it up.
                EngineLoop.Tick();
                Input.SetKey(KeyCode.Escape, false);
                EngineLoop.Tick();
                break;
            case "type":
                // Text goes to the selected NGUI input while that input is active, else to the
                // GUI.
                if (UIInput.selection != null && UIInput.selection.gameObject.activeInHierarchy) UIInput.selection.Type(rest);
                else GUI.Type(rest);
                EngineLoop.Tick();
                break;
            case "press":
                GUI.Press(rest);
                EngineLoop.Tick();
                break;
            case "drag":
                // onto > 0 requires a path before " onto ", and 6 is the length of " onto ".
                int onto = rest.IndexOf(" onto ", StringComparison.Ordinal);
                if (onto > 0)
                {
                    GameObject over = FindActive(rest.Substring(onto + 6));
                    if (over == null) m_output.WriteLine("No active object at " + rest.Substring(onto + 6));
                    else Touch(rest.Substring(0, onto), Vector2.zero, 0f, over);
                    break;
                }
                // The last two words are the screen delta: "drag Map/Tile 30 -10" moves "Map/Tile"
                // by (30, -10).
                string[] parts = rest.Split(' ');
                if (parts.Length < 3) { m_output.WriteLine("drag takes an object path and dx dy, or onto an object path"); break; }
                float dx = float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture);
                float dy = float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture);
                Touch(string.Join(" ", parts.Take(parts.Length - 2)), new Vector2(dx, dy));
                break;
            default:
                m_output.WriteLine("Unknown command: " + words[0] + " (tap, hold, drag, back, type, press, wait, show, quit)");
                break;
        }
        // Any command can end the game by having it request quit.
        return !EngineLoop.QuitRequested;
    }

    /// <summary>The active object at a path of names from a root, without making any.</summary>
    public static GameObject FindActive(string path)
    {
        // Slashes at either end are ignored. The first name must be an active root.
        string[] names = path.Trim('/').Split('/');
        GameObject current = EngineLoop.Roots().FirstOrDefault(r => r.name == names[0] && r.activeInHierarchy);
        foreach (string step in names.Skip(1))
        {
            if (current == null) return null;
            // "Name#2": the second active child of that name, where several share it; "*": any name
            string name = step;
            int nth = 1, hash = step.LastIndexOf('#');
            // "#n" counts only when what follows parses as an int. Otherwise the whole step is the
            // name and nth is 1. A step starting with "#" is a name.
            if (hash > 0 && int.TryParse(step.Substring(hash + 1), out nth)) name = step.Substring(0, hash);
            else nth = 1;
            // An nth of 0 or below skips nothing, so it picks the first match.
            current = current.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => (name == "*" || g.name == name) && g.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
        }
        return current;
    }

    // A touch on the object: NGUI's UICamera sends it OnPress first (so that a tapped button keeps the
    // touch from the game's own input), then the touch goes down, moves by delta and lifts, aimed at the
    // object for the game's raycasts; a touch that did not move is a click. A held touch stays down, still,
    // for that many seconds of game time before it lifts. A touch dragged onto another object moves to it and
    // from then on aims at it.
    void Touch(string path, Vector2 delta, float hold = 0f, GameObject onto = null)
    {
        GameObject target = FindActive(path);
        if (target == null) { m_output.WriteLine("No active object at " + path); return; }
        Vector2 at = ScreenPoint(target);
        // When dragged onto an object, the delta is the screen distance between the two points.
        if (onto != null) delta = ScreenPoint(onto) - at;
        Input.SetTouchTarget(target);
        UICamera.Notify(target, "OnPress", true);
        Input.SetTouch(at, TouchPhase.Began);
        Input.SetMouseButton(0, true);
        EngineLoop.Tick();
        // While held, game time runs with the touch still down.
        if (hold > 0f) EngineLoop.Run(hold);
        if (delta != Vector2.zero)
        {
            Input.SetTouch(at + delta, TouchPhase.Moved);
            UICamera.Notify(target, "OnDrag", delta);
            if (onto != null) Input.SetTouchTarget(onto);
            EngineLoop.Tick();
        }
        Input.SetTouch(at + delta, TouchPhase.Ended);
        Input.SetMouseButton(0, false);
        UICamera.Notify(target, "OnPress", false);
        // Only a touch that did not move gets OnClick.
        if (delta == Vector2.zero) UICamera.Notify(target, "OnClick", null);
        EngineLoop.Tick();
        // One more frame with no touches lets the game see the touch gone before the target is
        // cleared.
        Input.SetTouches();
        EngineLoop.Tick();
        Input.SetTouchTarget(null);
    }

    static Vector2 ScreenPoint(GameObject target)
    {
        Camera camera = Camera.main;
        // Without a main camera, every object maps to the screen's centre.
        return camera != null ? (Vector2)camera.WorldToScreenPoint(target.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    /// <summary>The screen as text: the active objects below the path (or the whole scene), one a line,
    /// with the text and the sprite that their components show, and the clip that an Animator plays.</summary>
    public static string Show(string path)
    {
        var text = new StringBuilder();
        if (string.IsNullOrEmpty(path))
        {
            foreach (GameObject root in EngineLoop.Roots().Where(r => r.activeInHierarchy)) Show(root, 0, text);
            if (GUI.Drawn.Count > 0) text.AppendLine("GUI");
            // Newlines are escaped so each control stays on one line.
            foreach (var control in GUI.Drawn) text.Append("  ").Append(control.Key).Append(" [text: ").Append(control.Value.Replace("\n", "\\n")).AppendLine("]");
        }
        else if (FindActive(path) is GameObject go) Show(go, 0, text);
        else text.AppendLine("No active object at " + path);
        return text.ToString();
    }

    static void Show(GameObject go, int depth, StringBuilder text)
    {
        text.Append(new string(' ', depth * 2)).Append(go.name);
        foreach (Component c in go.GetComponents<Component>())
            foreach (string member in new[] { "text", "spriteName" })
                if (Shown(c, member) is string value && value.Length > 0) text.Append(" [").Append(member).Append(": ").Append(value.Replace("\n", "\\n")).Append(']');
        foreach (OTSprite sprite in go.GetComponents<OTSprite>())
            if (sprite.spriteContainer != null) text.Append(" [container: ").Append(sprite.spriteContainer.name).Append(']');
        foreach (Animator animator in go.GetComponents<Animator>())
            foreach (AnimationInfo playing in animator.GetCurrentAnimationClipState(0)) text.Append(" [animation: ").Append(playing.clip.name).Append(']');
        text.AppendLine();
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1, text);
    }

    /// <summary>
    /// A public string property wins over a field of the same name. Any other type gives null,
    /// which shows nothing.
    /// </summary>
    static object Shown(Component c, string member)
    {
        PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
        if (p != null && p.PropertyType == typeof(string)) return p.GetValue(c);
        FieldInfo f = c.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
        return f != null && f.FieldType == typeof(string) ? f.GetValue(c) : null;
    }
}
