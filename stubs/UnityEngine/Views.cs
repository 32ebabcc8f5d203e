// Stand-in for the content of Unity prefabs: a prefab's view file, read by Resources.Load and AssetBundle.Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
/// <summary>Reads a prefab's view file (a .view file under the data folder, JSON) into the prefab: an
/// object whose named children hold the components the game gets from them. The rest of the prefab
/// is blank, as an unwritten prefab is. View file: {"components": ["Class", ...],
/// "children": {"Name": { ...the same form... }, ...}, "absent": ["Name", ...]}. "absent" names the
/// children that the prefab does not hold, such as those the game's own code creates there later
/// (PvPBattle's "BattleRoot" under the PvP root's GameUI): Find and FindChild on that blank object
/// give null for them until the game makes them, as in Unity.</summary>
internal static class Views
{
    static GameObject s_prefabs;

    public static GameObject Read(string file)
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
        Fill(prefab, JsonNode.Parse(File.ReadAllText(file)) as JsonObject);
        return prefab;
    }

    static void Fill(GameObject go, JsonObject view)
    {
        if (view == null) return;
        if (view["components"] is JsonArray components)
            foreach (JsonNode component in components)
            {
                Type type = EngineLoop.FindType((string)component) ?? EngineLoop.FindType("UnityEngine." + (string)component);
                if (type == null) { Debug.LogError("View: no component class " + component); continue; }
                if (go.GetComponents(type).Length == 0) go.AddComponent(type);
            }
        if (view["absent"] is JsonArray absent)
        {
            go.m_absent = new HashSet<string>();
            foreach (JsonNode name in absent) go.m_absent.Add((string)name);
        }
        if (view["children"] is JsonObject children)
            foreach (KeyValuePair<string, JsonNode> child in children)
                Fill(go.transform.Find(child.Key).gameObject, child.Value as JsonObject);
    }
}
}
