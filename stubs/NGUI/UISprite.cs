// Stand-in for NGUI's UISprite, UIAtlas and UISpriteData: a sprite keeps its atlas and sprite name; an
// atlas keeps its sprite list. Art that no data describes is a blank placeholder of a default size.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    // An atlas whose art was not shipped has no sprite list: each sprite asked of it is a blank of this size.
    internal const int PlaceholderSize = 64;

    [SerializeField] Material m_material;
    [SerializeField] List<UISpriteData> m_sprites = new List<UISpriteData>();
    [SerializeField] bool m_placeholder = true;

    public Material spriteMaterial
    {
        // An atlas whose art was not shipped draws with a blank material.
        get { if (m_material == null && m_placeholder) m_material = new Material { mainTexture = new Texture2D(PlaceholderSize, PlaceholderSize) }; return m_material; }
        set { m_material = value; }
    }

    public Texture texture { get { return m_material != null ? m_material.mainTexture : null; } }

    public List<UISpriteData> spriteList
    {
        get { return m_sprites; }
        set
        {
            m_sprites = value ?? new List<UISpriteData>();
            m_placeholder = false;
        }
    }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        UISpriteData found = m_sprites.FirstOrDefault(s => s.name == name);
        if (found == null && m_placeholder)
        {
            found = new UISpriteData { name = name, width = PlaceholderSize, height = PlaceholderSize };
            m_sprites.Add(found);
        }
        return found;
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas m_atlas;
    [SerializeField] string m_spriteName = "";

    public UIAtlas atlas
    {
        get { return m_atlas; }
        set
        {
            if (m_atlas == value) return;
            m_atlas = value;
            MarkAsChanged();
        }
    }

    public string spriteName
    {
        get { return m_spriteName; }
        set
        {
            if (m_spriteName == value) return;
            m_spriteName = value ?? "";
            MarkAsChanged();
        }
    }

    /// <summary>The sprite's data in its atlas. A sprite with no atlas stands for unwritten prefab content,
    /// whose art is a blank placeholder.</summary>
    public UISpriteData GetAtlasSprite()
    {
        if (m_atlas != null) return m_atlas.GetSprite(m_spriteName);
        if (string.IsNullOrEmpty(m_spriteName)) return null;
        return new UISpriteData { name = m_spriteName, width = UIAtlas.PlaceholderSize, height = UIAtlas.PlaceholderSize };
    }

    public override Texture mainTexture
    {
        get { return m_atlas != null ? m_atlas.texture : null; }
        set { }
    }

    /// <summary>Takes the size of the sprite's art.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && (type == Type.Simple || type == Type.Filled)) SetDimensions(sp.width, sp.height);
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture m_texture;

    public override Texture mainTexture
    {
        get { return m_texture; }
        set
        {
            if (ReferenceEquals(m_texture, value)) return;
            m_texture = value;
            MarkAsChanged();
        }
    }

    /// <summary>Takes the size of the texture.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex != null) SetDimensions(tex.width, tex.height);
    }
}
