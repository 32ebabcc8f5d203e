// Stand-in for NGUI's input controls and anchors: UIInput keeps its text (shown on its label) and runs
// onChange and onSubmit; UIProgressBar and UISlider keep a value from 0 to 1, shown as the fill of their
// foreground sprite; UIAnchor places its object at a side of the camera's view, moved by relativeOffset.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange or onSubmit delegates are running.</summary>
    public static UIInput current;
    /// <summary>The input that a tap selected: the keyboard types into it.</summary>
    public static UIInput selection;

    public UILabel label;
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string m_value = "";

    public string value
    {
        get { return m_value; }
        set
        {
            string v = value ?? "";
            if (m_value == v) return;
            m_value = v;
            if (label != null) label.text = v;
            Run(onChange);
        }
    }

    void OnClick()
    {
        if (enabled) selection = this;
    }

    /// <summary>Types at the end of the text, as the keyboard does.</summary>
    public void Type(string text)
    {
        value = m_value + text;
    }

    /// <summary>Submits the text, as the keyboard's return key does.</summary>
    public void Submit()
    {
        if (enabled) Run(onSubmit);
    }

    void Run(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = before;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange delegates are running.</summary>
    public static UIProgressBar current;

    /// <summary>The widget that shows the value: a sprite's fill amount.</summary>
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float m_value = 1f;

    public float value
    {
        get { return m_value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (m_value == v) return;
            m_value = v;
            ForceUpdate();
            UIProgressBar before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }

    /// <summary>Shows the value on the foreground widget now.</summary>
    public void ForceUpdate()
    {
        if (foregroundWidget is UIBasicSprite sprite) sprite.fillAmount = m_value;
    }
}

public class UISlider : UIProgressBar
{
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    /// <summary>The camera whose view the anchor follows; when unset, the camera that shows the object's layer.</summary>
    public Camera uiCamera;
    public Side side = Side.Center;
    /// <summary>A shift in parts of the view's width and height.</summary>
    public Vector2 relativeOffset = Vector2.zero;

    void Update()
    {
        Camera cam = uiCamera != null ? uiCamera : NGUIMath.CameraFor(gameObject.layer);
        if (cam == null) return;
        Vector2 v = SidePoint(side) + relativeOffset;
        Vector3 screen = cam.ViewportToScreenPoint(new Vector3(v.x, v.y, 0f));
        // Keep the object's distance from the camera.
        Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (transform.position - cam.transform.position);
        screen.z = local.z;
        transform.position = cam.ScreenToWorldPoint(screen);
    }

    static Vector2 SidePoint(Side s)
    {
        switch (s)
        {
            case Side.BottomLeft: return new Vector2(0f, 0f);
            case Side.Left: return new Vector2(0f, 0.5f);
            case Side.TopLeft: return new Vector2(0f, 1f);
            case Side.Top: return new Vector2(0.5f, 1f);
            case Side.TopRight: return new Vector2(1f, 1f);
            case Side.Right: return new Vector2(1f, 0.5f);
            case Side.BottomRight: return new Vector2(1f, 0f);
            case Side.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }
}
