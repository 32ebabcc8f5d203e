// Stand-in for Orthello's OT: the registry of containers and animations by name, named materials and object creation.
using System.Collections.Generic;
using UnityEngine;

public class OT : MonoBehaviour
{
    static readonly List<OTContainer> s_containers = new List<OTContainer>();
    static readonly List<OTAnimation> s_animations = new List<OTAnimation>();
    static readonly Dictionary<string, Material> s_materials = new Dictionary<string, Material>();

    // True between RuntimeCreationMode(true) and RuntimeCreationMode(false).
    static bool s_runtimeCreationMode;

    public static void RuntimeCreationMode(bool on)
    {
        s_runtimeCreationMode = on;
    }

    internal static void Register(OTContainer container)
    {
        if (!s_containers.Contains(container))
        {
            s_containers.Add(container);
        }
    }

    internal static void Unregister(OTContainer container)
    {
        s_containers.Remove(container);
    }

    internal static void Register(OTAnimation animation)
    {
        if (!s_animations.Contains(animation))
        {
            s_animations.Add(animation);
        }
    }

    internal static void Unregister(OTAnimation animation)
    {
        s_animations.Remove(animation);
    }

    /// <summary>The live container of that name, the last registered first; null if none.</summary>
    public static OTContainer ContainerByName(string name)
    {
        s_containers.RemoveAll(c => c == null);
        for (int i = s_containers.Count - 1; i >= 0; i--)
        {
            if (s_containers[i].name == name)
            {
                return s_containers[i];
            }
        }
        return null;
    }

    /// <summary>The live animation of that name, the last registered first; null if none.</summary>
    public static OTAnimation AnimationByName(string name)
    {
        s_animations.RemoveAll(a => a == null);
        for (int i = s_animations.Count - 1; i >= 0; i--)
        {
            if (s_animations[i].name == name)
            {
                return s_animations[i];
            }
        }
        return null;
    }

    public static void DestroyContainer(OTContainer container)
    {
        if (ReferenceEquals(container, null))
        {
            return;
        }
        Unregister(container);
        if (container != null)
        {
            Object.Destroy(container.gameObject);
        }
    }

    public static void DestroyAnimation(OTAnimation animation)
    {
        if (ReferenceEquals(animation, null))
        {
            return;
        }
        Unregister(animation);
        if (animation != null)
        {
            Object.Destroy(animation.gameObject);
        }
    }

    /// <summary>The named material Orthello draws with; the same material each time it is asked for.</summary>
    public static Material GetMaterial(string name)
    {
        Material material;
        if (!s_materials.TryGetValue(name, out material) || material == null)
        {
            material = new Material(Shader.Find("Orthello/" + name)) { name = name };
            s_materials[name] = material;
        }
        return material;
    }

    /// <summary>A new object in the scene holding an Orthello object of that type.</summary>
    public static GameObject CreateObject(OTObjectType objectType)
    {
        GameObject go = new GameObject(objectType.ToString());
        go.AddComponent<OTSprite>();
        return go;
    }
}
