// Stand-in for NGUI's UIPanel: the widgets' container, with its alpha, depth, sorting order and clip region
// (baseClipRegion, moved by clipOffset as a scroll view scrolls). Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    [SerializeField] float m_alpha = 1f;
    [SerializeField] int m_depth;
    [SerializeField] int m_sortingOrder;
    [SerializeField] Clipping m_clipping = Clipping.None;
    [SerializeField] Vector4 m_clipRegion = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 m_clipOffset = Vector2.zero;
    internal bool m_rebuild;

    public float alpha
    {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp01(value); }
    }

    /// <summary>The alpha as seen: this panel's times that of the panels above it.</summary>
    internal float finalAlpha
    {
        get
        {
            Transform p = transform.parent;
            UIPanel above = p != null ? NGUITools.FindInParents<UIPanel>(p.gameObject) : null;
            return above != null ? m_alpha * above.finalAlpha : m_alpha;
        }
    }

    public int depth
    {
        get { return m_depth; }
        set { m_depth = value; }
    }

    public int sortingOrder
    {
        get { return m_sortingOrder; }
        set { m_sortingOrder = value; }
    }

    public Clipping clipping
    {
        get { return m_clipping; }
        set { m_clipping = value; }
    }

    /// <summary>The clip rectangle before scrolling: centre x, y and width, height.</summary>
    public Vector4 baseClipRegion
    {
        get { return m_clipRegion; }
        set { m_clipRegion = value; }
    }

    /// <summary>How far the content has scrolled: the clip rectangle's shift from baseClipRegion.</summary>
    public Vector2 clipOffset
    {
        get { return m_clipOffset; }
        set { m_clipOffset = value; }
    }

    /// <summary>The clip rectangle as it stands, scrolling included; setting it sets the base region.</summary>
    public Vector4 clipRange
    {
        get { return new Vector4(m_clipRegion.x + m_clipOffset.x, m_clipRegion.y + m_clipOffset.y, m_clipRegion.z, m_clipRegion.w); }
        set { m_clipRegion = new Vector4(value.x - m_clipOffset.x, value.y - m_clipOffset.y, value.z, value.w); }
    }

    /// <summary>Sets the clip rectangle from its lower left corner and size.</summary>
    public void SetRect(float x, float y, float width, float height)
    {
        m_clipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
    }

    /// <summary>Marks every widget of the panel to be redrawn.</summary>
    public void RebuildAllDrawCalls()
    {
        m_rebuild = true;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.MarkAsChanged();
    }
}
