using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The scenes the game loads by name, as the root objects that the game finds in them and the
/// components that it gets from them; the rest of a scene's content is blank (see the engine stand-in).</summary>
public static class Scenes
{
    class Root
    {
        public string name;
        public string[] components;
        public string[] children = new string[0];
        public string tag;
    }

    // In the order of the game's SceneID: SCENE_SPLASH, SCENE_LOADER, SCENE_GAME.
    public static readonly string[] BuildOrder = { "Splash", "Loader", "UI" };
    public const string First = "Splash";

    static readonly Dictionary<string, Root[]> s_scenes = new Dictionary<string, Root[]>
    {
        ["Splash"] = new[] { new Root { name = "PermissionGranter", components = new[] { "PermissionController", "PermissionGranter" }, children = new[] { "splashScreen" } } },
        ["Loader"] = new[]
        {
            new Root { name = "MainDriver", components = new[] { "MainDriver", "BundleDownloader", "AsynchrounousLoader", "MediaPlayerBehavior", "IAPEvents_Callbacks" } },
            new Root { name = "Root", components = new string[0] },
        },
        ["SessionUpgradeTool"] = new[] { new Root { name = "SessionUpgradeTool", components = new[] { "SessionUpgradeTool" } } },
        ["UI"] = new[]
        {
            new Root { name = "Main Camera", components = new[] { "UnityEngine.Camera", "ViewDrag" }, tag = "MainCamera" },
            new Root { name = "OT", components = new[] { "OT" } },
            new Root { name = "MapRootObject", components = new string[0] },
            new Root { name = "GameUI", components = new string[0] },
        },
    };

    /// <summary>Builds a scene's root objects, all of them before any component, as Unity loads a scene
    /// before it wakes its scripts. A root's content that the game does not create itself comes from its view
    /// file, Data/Scenes/&lt;scene&gt;/&lt;root&gt;.view, where there is one. Components whose class the build does
    /// not hold yet are left out.</summary>
    public static void Load(string scene)
    {
        if (!s_scenes.TryGetValue(scene, out Root[] roots)) { Debug.LogError("No scene named " + scene); return; }
        var made = new List<GameObject>();
        foreach (Root root in roots)
        {
            GameObject go = EngineLoop.CreateBlank(root.name);
            if (root.tag != null) go.tag = root.tag;
            foreach (string child in root.children) go.transform.Find(child);
            made.Add(go);
        }
        for (int i = 0; i < roots.Length; i++)
        {
            Views.Fill(made[i], "Scenes/" + scene + "/" + roots[i].name);
            foreach (string component in roots[i].components)
            {
                Type type = EngineLoop.FindType(component);
                if (type != null) made[i].AddComponent(type);
            }
        }
    }
}
