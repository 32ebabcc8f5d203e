// Stand-in for Orthello's OTContainer: a sprite container keeping its frames by index and name (the atlas is blank;
// its data file, where it has one, names its frames).
using System.Collections.Generic;
using UnityEngine;

public class OTContainer : MonoBehaviour
{
    /// <summary>One frame of a container.</summary>
    public class Frame
    {
        public string name = "";
        public int index;
        public Vector2 size;
    }

    public Texture texture;
    public TextAsset atlasDataFile;

    // The art is blank, so the frames are the names the game set or asked for, in the order it named them.
    [SerializeField] List<Frame> m_frames = new List<Frame>();
    Texture m_blankTexture;

    /// <summary>A blank atlas has nothing to load: it is ready at once.</summary>
    public bool isReady
    {
        get { return true; }
    }

    public int frameCount
    {
        get { ReadAtlasData(); return m_frames.Count; }
    }

    // An atlas data file (a Cocos2D plist) names the atlas's frames: the keys of its "frames" dictionary, in order.
    bool m_atlasDataRead;
    void ReadAtlasData()
    {
        if (m_atlasDataRead || atlasDataFile == null)
        {
            return;
        }
        m_atlasDataRead = true;
        var plist = System.Xml.Linq.XDocument.Parse(atlasDataFile.text).Root.Element("dict");
        foreach (var key in plist.Elements("key"))
        {
            if (key.Value == "frames" && key.NextNode is System.Xml.Linq.XElement frames)
            {
                foreach (var name in frames.Elements("key"))
                {
                    FrameByName(name.Value);
                }
            }
        }
    }

    internal Texture Art
    {
        get
        {
            if (texture != null)
            {
                return texture;
            }
            if (m_blankTexture == null)
            {
                m_blankTexture = new Texture2D(2, 2) { name = name };
            }
            return m_blankTexture;
        }
    }

    void Awake()
    {
        OT.Register(this);
    }

    void OnDestroy()
    {
        OT.Unregister(this);
    }

    /// <summary>The frame at that index; frames beyond the named ones are blank frames made on demand.</summary>
    public Frame GetFrame(int index)
    {
        ReadAtlasData();
        if (index < 0)
        {
            index = 0;
        }
        while (m_frames.Count <= index)
        {
            AddFrame("");
        }
        return m_frames[index];
    }

    /// <summary>The index of the frame of that name, or -1 when the container knows no such frame.</summary>
    public int GetFrameIndex(string frameName)
    {
        ReadAtlasData();
        if (string.IsNullOrEmpty(frameName))
        {
            return -1;
        }
        for (int i = 0; i < m_frames.Count; i++)
        {
            if (m_frames[i].name == frameName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>The frame of that name; a name the container did not know yet becomes a new frame of the blank atlas.</summary>
    public Frame FrameByName(string frameName)
    {
        int index = GetFrameIndex(frameName);
        return index >= 0 ? m_frames[index] : AddFrame(frameName ?? "");
    }

    internal int IndexOfName(string frameName)
    {
        return FrameByName(frameName).index;
    }

    Frame AddFrame(string frameName)
    {
        Texture art = Art;
        Frame frame = new Frame { name = frameName, index = m_frames.Count, size = new Vector2(art.width, art.height) };
        m_frames.Add(frame);
        return frame;
    }
}
