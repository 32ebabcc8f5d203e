// Stand-in for Orthello's OTAnimation: framesets and a frame rate, found by name through OT.
using UnityEngine;

public class OTAnimation : MonoBehaviour
{
    public OTAnimationFrameset[] framesets = new OTAnimationFrameset[0];
    public float fps = 30f;

    void Awake()
    {
        OT.Register(this);
    }

    void OnDestroy()
    {
        OT.Unregister(this);
    }

    /// <summary>The frameset of that name, or null.</summary>
    public OTAnimationFrameset GetFrameset(string framesetName)
    {
        if (framesets == null)
        {
            return null;
        }
        foreach (OTAnimationFrameset frameset in framesets)
        {
            if (frameset != null && frameset.name == framesetName)
            {
                return frameset;
            }
        }
        return null;
    }
}
