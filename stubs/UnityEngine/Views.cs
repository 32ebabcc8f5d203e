// Stand-in for the content of Unity prefabs and scenes: a prefab's view file, read by Resources.Load and
// AssetBundle.Load, and the view file of a scene's root object, read by the host when it loads the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
/// <summary>Reads a view file (JSON under the data folder) into a prefab or a scene's root object: an
/// object whose named children hold the components the game gets from them. The rest is blank, as an
/// unwritten prefab is. View file: {"components": ["Class", ...], "children": {"Name": { ...the same
/// form... }, ...}, "absent": ["Name", ...], "tag": "Tag", "active": false, "onClick": "Class.Method",
/// "fields": {"Class.field": value}, "animationEvents": {"Clip": "Method"}}.
/// "animationEvents" are the animation events of the node's clips: at the end of that clip, the method of
/// that name on the node's scripts is called (on an Animator, the clip is named by the bool parameter or the trigger that plays it,
/// or "" for the entry state's clip; there "Class.Method" calls it on the script of that class on the node or its nearest parent).
/// "absent" names the children that the prefab does not hold, such as those the game's own code creates
/// there later (PvPBattle's "BattleRoot" under the PvP root's GameUI): Find and FindChild on that blank
/// object give null for them until the game makes them, as in Unity.
/// "onClick" is the node's button wiring as the scene or prefab holds it: the node gets a UIButton whose
/// onClick calls that method of the component of that class on the node or its nearest parent that has
/// it, else the first one in the whole view; "Class.Method(argument)" gives the method its argument.
/// "fields" sets the inspector values of the node's components: a number, text or true/false, or for a
/// reference to an object, the path of an object in the view (from its root) or else of a prefab or asset. A scene's
/// root may have its panels in files of their own (Scenes/UI/GameUI/Camera/Anchor/Store.view), whose root,
/// for lookups, is the scene's root object.</summary>
public static class Views
{
    static GameObject s_prefabs;

    internal static GameObject Read(string file)
    {
        // Prefabs are kept under an inactive holder that no scene change destroys: they neither run nor show.
        if (s_prefabs == null)
        {
            s_prefabs = EngineLoop.CreateBlank("(prefabs)");
            s_prefabs.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(s_prefabs);
        }
        GameObject prefab = EngineLoop.CreateBlank(Path.GetFileNameWithoutExtension(file));
        prefab.transform.parent = s_prefabs.transform;
        Load(prefab, file, prefab);
        return prefab;
    }

    /// <summary>Fills a scene's root object with the content of its view file: the file under the data folder
    /// at that path (without ".view"), then the files below the folder of that name, each filling the object
    /// at its path (a panel of the scene in a file of its own). False if there is none.</summary>
    public static bool Fill(GameObject root, string path)
    {
        string file = Resources.FindDataFile("", path, new[] { ".view" });
        if (file != null) Load(root, file, root);
        string folder = Path.Combine(EngineLoop.DataRoot, path);
        if (!Directory.Exists(folder)) return file != null;
        foreach (string part in Directory.GetFiles(folder, "*.view", SearchOption.AllDirectories).OrderBy(f => f.Count(c => c == '/' || c == '\\')).ThenBy(f => f))
        {
            string at = Path.GetRelativePath(folder, part).Replace('\\', '/');
            Load(root.transform.Find(at.Substring(0, at.Length - ".view".Length)).gameObject, part, root);
        }
        return true;
    }

    static void Load(GameObject go, string file, GameObject root)
    {
        var later = new List<Action>();
        Fill(go, JsonNode.Parse(File.ReadAllText(file)) as JsonObject, root, later);
        foreach (Action action in later) action();
    }

    static void Fill(GameObject go, JsonObject view, GameObject root, List<Action> later)
    {
        if (view == null) return;
        if (view["tag"] != null) go.tag = (string)view["tag"];
        if (view["active"] != null) go.SetActive((bool)view["active"]);
        if (view["components"] is JsonArray components)
            foreach (JsonNode component in components)
            {
                Type type = ComponentType((string)component);
                if (type != null && go.GetComponents(type).Length == 0) go.AddComponent(type);
            }
        if (view["absent"] is JsonArray absent)
        {
            go.m_absent = new HashSet<string>();
            foreach (JsonNode name in absent) go.m_absent.Add((string)name);
        }
        if (view["fields"] is JsonObject fields)
            foreach (KeyValuePair<string, JsonNode> field in fields)
            {
                KeyValuePair<string, JsonNode> f = field;
                later.Add(() => SetField(go, f.Key, f.Value, root));
            }
        if (view["onClick"] != null)
        {
            string call = (string)view["onClick"];
            later.Add(() => Wire(go, call, root));
        }
        if (view["animationEvents"] is JsonObject clipEvents)
            foreach (KeyValuePair<string, JsonNode> clipEvent in clipEvents)
            {
                // On an Animator, the clip is named by the bool parameter or the trigger that plays it.
                Animator animator = go.GetComponents<Animator>().FirstOrDefault();
                if (animator != null) { animator.AddEvent(clipEvent.Key, new AnimationEvent { functionName = (string)clipEvent.Value, time = new AnimationClip().length }); continue; }
                Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
                AnimationClip clip = animation.GetClip(clipEvent.Key);
                if (clip == null) animation.AddClip(clip = new AnimationClip { name = clipEvent.Key }, clipEvent.Key);
                clip.AddEvent(new AnimationEvent { functionName = (string)clipEvent.Value, time = clip.length });
            }
        if (view["children"] is JsonObject children)
            foreach (KeyValuePair<string, JsonNode> child in children)
                Fill(go.transform.Find(child.Key).gameObject, child.Value as JsonObject, root, later);
    }

    static Type ComponentType(string name)
    {
        Type type = EngineLoop.FindType(name) ?? EngineLoop.FindType("UnityEngine." + name);
        if (type == null) Debug.LogError("View: no component class " + name);
        return type;
    }

    // The component of that class on the object or its nearest parent that has it, else anywhere in the view.
    static Component FindComponent(GameObject go, Type type, GameObject root)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Component[] found = t.gameObject.GetComponents(type);
            if (found.Length > 0) return found[0];
            if (t.gameObject == root) break;
        }
        return root.transform.SelfAndDescendants().SelectMany(t => t.gameObject.GetComponents(type)).FirstOrDefault();
    }

    static void Wire(GameObject go, string call, GameObject root)
    {
        string argument = null;
        int open = call.IndexOf('(');
        if (open > 0)
        {
            argument = call.Substring(open + 1).TrimEnd(')');
            call = call.Substring(0, open);
        }
        int dot = call.LastIndexOf('.');
        Type type = ComponentType(call.Substring(0, dot));
        if (type == null) return;
        MonoBehaviour target = FindComponent(go, type, root) as MonoBehaviour;
        if (target == null) { Debug.LogError("View: no " + type.Name + " for the button " + go.name); return; }
        UIButton button = go.GetComponents<UIButton>().FirstOrDefault() ?? go.AddComponent<UIButton>();
        var callback = new EventDelegate(target, call.Substring(dot + 1));
        if (argument != null)
        {
            EventDelegate.Parameter parameter = callback.parameters.FirstOrDefault();
            if (parameter != null) parameter.value = Value(argument, parameter.expectedType, root);
        }
        button.onClick.Add(callback);
    }

    static void SetField(GameObject go, string name, JsonNode value, GameObject root)
    {
        int dot = name.LastIndexOf('.');
        Type type = ComponentType(name.Substring(0, dot));
        Component component = type == null ? null : go.GetComponents(type).FirstOrDefault();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo field = component == null ? null : component.GetType().GetField(name.Substring(dot + 1), flags);
        PropertyInfo property = field != null || component == null ? null : component.GetType().GetProperty(name.Substring(dot + 1), flags);
        string text = value is JsonValue v && v.TryGetValue(out string s) ? s : value.ToJsonString();
        if (property != null) { property.SetValue(component, Value(text, property.PropertyType, root)); return; }
        if (field == null) { Debug.LogError("View: no field " + name + " on " + go.name); return; }
        field.SetValue(component, Value(text, field.FieldType, root));
    }

    // A value written in a view, as the type that takes it.
    static object Value(string text, Type type, GameObject root)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            Transform found = root.transform;
            foreach (string part in text.Split('/'))
                found = found == null ? null : found.Cast<Transform>().FirstOrDefault(t => t.name == part);
            GameObject go = found != null ? found.gameObject : Resources.Load(text, typeof(GameObject)) as GameObject;
            return go == null || type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }
        if (type.IsEnum) return Enum.Parse(type, text);
        if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(text, type);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
}
