// Stand-in for Orthello's OTAnimationFrameset: a named run of frames of a container, by index range or by frame names.
using System;

[Serializable]
public class OTAnimationFrameset
{
    public string name = "";
    public OTContainer container;
    public int startFrame;
    public int endFrame;
    public string[] frameNames = new string[0];
    public bool pingPong;

    /// <summary>The frames it plays: its frame names if it has any, else the index range.</summary>
    public int frameCount
    {
        get
        {
            if (frameNames != null && frameNames.Length > 0)
            {
                return frameNames.Length;
            }
            return Math.Max(0, endFrame - startFrame + 1);
        }
    }
}
