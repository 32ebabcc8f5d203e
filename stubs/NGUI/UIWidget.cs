// Stand-in for NGUI's widgets: UIWidget (colour, alpha, depth, size, pivot) and UIBasicSprite (type and fill amount),
// the base of UISprite and UITexture. Nothing is drawn; each widget keeps the state the game gives it.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] Color m_color = Color.white;
    [SerializeField] Pivot m_pivot = Pivot.Center;
    [SerializeField] int m_width = 100;
    [SerializeField] int m_height = 100;
    [SerializeField] int m_depth;
    UIPanel m_panel;
    internal bool m_changed = true;

    public Color color
    {
        get { return m_color; }
        set
        {
            if (m_color == value) return;
            m_color = value;
            MarkAsChanged();
        }
    }

    public float alpha
    {
        get { return m_color.a; }
        set
        {
            Color c = m_color;
            c.a = value;
            color = c;
        }
    }

    /// <summary>The alpha as seen: the widget's own times that of the panels above it.</summary>
    internal float finalAlpha
    {
        get
        {
            UIPanel p = panel;
            return p != null ? alpha * p.finalAlpha : alpha;
        }
    }

    public int depth
    {
        get { return m_depth; }
        set
        {
            if (m_depth == value) return;
            m_depth = value;
            MarkAsChanged();
        }
    }

    public Pivot pivot
    {
        get { return m_pivot; }
        set
        {
            if (m_pivot == value) return;
            // The widget keeps its place on screen: the transform moves by the shift of the pivot.
            Vector2 before = NGUIMath.GetPivotOffset(m_pivot);
            Vector2 after = NGUIMath.GetPivotOffset(value);
            m_pivot = value;
            Vector3 shift = new Vector3((after.x - before.x) * m_width, (after.y - before.y) * m_height, 0f);
            transform.localPosition += Vector3.Scale(shift, transform.localScale);
            MarkAsChanged();
        }
    }

    public int width
    {
        get { return m_width; }
        set { SetDimensions(value, m_height); }
    }

    public int height
    {
        get { return m_height; }
        set { SetDimensions(m_width, value); }
    }

    public Vector2 localSize { get { return new Vector2(m_width, m_height); } }

    public void SetDimensions(int w, int h)
    {
        w = Mathf.Max(w, MinSize);
        h = Mathf.Max(h, MinSize);
        if (w == m_width && h == m_height) return;
        m_width = w;
        m_height = h;
        MarkAsChanged();
    }

    internal const int MinSize = 2;

    /// <summary>The nearest panel at or above the widget.</summary>
    internal UIPanel panel
    {
        get
        {
            if (m_panel == null) m_panel = NGUITools.FindInParents<UIPanel>(gameObject);
            return m_panel;
        }
    }

    /// <summary>Active, enabled and not fully transparent, panels included.</summary>
    public bool isVisible { get { return isActiveAndEnabled && finalAlpha > 0.001f; } }

    public virtual Texture mainTexture
    {
        get { return null; }
        set { }
    }

    /// <summary>Marks the widget to be redrawn; the stand-in draws nothing but keeps the flag.</summary>
    public virtual void MarkAsChanged() { m_changed = true; }

    /// <summary>The widget was moved to another parent: its panel is looked up again.</summary>
    public void ParentHasChanged()
    {
        m_panel = null;
        MarkAsChanged();
    }

    /// <summary>Whole pixels: the position is rounded; widgets with art take its size.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }

    /// <summary>Fits the object's box collider to the widget's rectangle.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = gameObject.GetComponents<BoxCollider>().FirstOrDefault();
        if (box == null) return;
        Vector2 po = NGUIMath.GetPivotOffset(m_pivot);
        box.center = new Vector3((0.5f - po.x) * m_width, (0.5f - po.y) * m_height, box.center.z);
        box.size = new Vector3(m_width, m_height, box.size.z);
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    [SerializeField] Type m_type = Type.Simple;
    [SerializeField] float m_fillAmount = 1f;

    public Type type
    {
        get { return m_type; }
        set
        {
            if (m_type == value) return;
            m_type = value;
            MarkAsChanged();
        }
    }

    public float fillAmount
    {
        get { return m_fillAmount; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (m_fillAmount == v) return;
            m_fillAmount = v;
            MarkAsChanged();
        }
    }
}
