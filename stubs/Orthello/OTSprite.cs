// Stand-in for Orthello's OTSprite: a sprite showing one frame of its container, by index or name, with tint and alpha.
using UnityEngine;

public class OTSprite : OTObject
{
    public Color tintColor = Color.white;
    public float alpha = 1f;

    [SerializeField] OTContainer m_container;
    [SerializeField] int m_frameIndex;
    [SerializeField] string m_frameName = "";
    [SerializeField] Texture m_texture;
    [SerializeField] Material m_material;

    public OTContainer spriteContainer
    {
        get { return m_container; }
        set
        {
            m_container = value;
            if (m_container != null && !string.IsNullOrEmpty(m_frameName))
            {
                m_frameIndex = m_container.IndexOfName(m_frameName);
            }
        }
    }

    /// <summary>The index of the frame shown in the container.</summary>
    public int frameIndex
    {
        get { return m_frameIndex; }
        set
        {
            m_frameIndex = value;
            m_frameName = m_container != null && value >= 0 && value < m_container.frameCount ? m_container.GetFrame(value).name : "";
        }
    }

    /// <summary>The name of the frame shown; a name the blank container did not know becomes one of its frames.</summary>
    public string frameName
    {
        get { return m_frameName; }
        set
        {
            m_frameName = value ?? "";
            if (m_container != null && m_frameName.Length > 0)
            {
                m_frameIndex = m_container.IndexOfName(m_frameName);
            }
        }
    }

    /// <summary>The texture drawn: the one set, else the container's.</summary>
    public Texture texture
    {
        get
        {
            if (m_texture != null)
            {
                return m_texture;
            }
            return m_container != null ? m_container.Art : null;
        }
        set { m_texture = value; }
    }

    /// <summary>The material drawn with: the renderer's if the object has one, else the sprite's own.</summary>
    public Material material
    {
        get
        {
            Renderer r = FindRenderer();
            if (r != null)
            {
                return r.material;
            }
            if (m_material == null)
            {
                m_material = new Material(OT.GetMaterial("transparent"));
            }
            return m_material;
        }
        set
        {
            Renderer r = FindRenderer();
            if (r != null)
            {
                r.material = value;
            }
            m_material = value;
        }
    }

    Renderer FindRenderer()
    {
        Renderer[] renderers = gameObject.GetComponents<Renderer>();
        return renderers.Length > 0 ? renderers[0] : null;
    }

    /// <summary>The frame shown; a blank frame when the container has no frame at that index.</summary>
    public OTContainer.Frame CurrentFrame()
    {
        if (m_container == null)
        {
            return new OTContainer.Frame { name = m_frameName, index = m_frameIndex, size = _size };
        }
        if (m_frameIndex >= 0 && m_frameIndex < m_container.frameCount)
        {
            return m_container.GetFrame(m_frameIndex);
        }
        Texture art = m_container.Art;
        return new OTContainer.Frame { name = m_frameName, index = m_frameIndex, size = new Vector2(art.width, art.height) };
    }

    /// <summary>Fits the sprite again to the frame it shows: its size becomes the frame's.</summary>
    public void Reset()
    {
        if (m_container != null && m_frameName.Length > 0)
        {
            m_frameIndex = m_container.IndexOfName(m_frameName);
        }
        size = CurrentFrame().size;
    }
}
