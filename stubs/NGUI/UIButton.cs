// Stand-in for NGUI's UIButtonColor and UIButton: the target widget takes the colour of the button's state
// (normal, hover, pressed, disabled); a click on an enabled button runs its onClick list, once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    /// <summary>The object whose widget takes the colours; the button's own object when unset.</summary>
    public GameObject tweenTarget;
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [SerializeField] Color m_defaultColor = Color.white;
    [SerializeField] State m_state = State.Normal;
    [SerializeField] bool m_init;

    /// <summary>The colour of the normal state: the target widget's colour when the button first needs it.</summary>
    public Color defaultColor
    {
        get
        {
            Init();
            return m_defaultColor;
        }
        set
        {
            Init();
            m_defaultColor = value;
            if (m_state == State.Normal) ApplyColor(value, true);
        }
    }

    /// <summary>Whether the button takes input: enabled, and its collider, if it has one, enabled.</summary>
    internal virtual bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider[] cols = gameObject.GetComponents<Collider>();
            return cols.Length == 0 || cols.Any(c => c.enabled);
        }
    }

    void Init()
    {
        if (m_init) return;
        m_init = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = TargetWidget();
        if (w != null) m_defaultColor = w.color;
    }

    UIWidget TargetWidget()
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        return target.GetComponents<UIWidget>().FirstOrDefault();
    }

    Color ColorFor(State s)
    {
        switch (s)
        {
            case State.Hover: return Color.Lerp(m_defaultColor, pressed, 0.5f);
            case State.Pressed: return pressed;
            case State.Disabled: return disabledColor;
            default: return m_defaultColor;
        }
    }

    void ApplyColor(Color c, bool instant)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (instant || duration <= 0f || !target.activeInHierarchy)
        {
            TweenColor running = target.GetComponents<TweenColor>().FirstOrDefault();
            if (running != null) running.enabled = false;
            UIWidget w = TargetWidget();
            if (w != null) w.color = c;
        }
        else
        {
            TweenColor.Begin(target, duration, c);
        }
    }

    public virtual void SetState(State s, bool instant)
    {
        Init();
        m_state = s;
        ApplyColor(ColorFor(s), instant);
    }

    /// <summary>Shows the colour of the button's state, the disabled one when it takes no input.</summary>
    public void UpdateColor(bool instant)
    {
        Init();
        State s = isEnabled ? (m_state == State.Disabled ? State.Normal : m_state) : State.Disabled;
        SetState(s, instant);
    }

    protected virtual void OnEnable()
    {
        if (m_init) UpdateColor(true);
    }

    protected virtual void OnDisable()
    {
        if (m_init && m_state != State.Normal && m_state != State.Disabled) SetState(State.Normal, true);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick list is running.</summary>
    public static UIButton current;

    /// <summary>Set when a touch goes down on an enabled button; the game's EventHandler then drops the
    /// touch-start event that the same touch raises, and clears the flag.</summary>
    public static bool g_IsNGUIButtonClicked;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected override void OnPress(bool isPressed)
    {
        if (isPressed && isEnabled) g_IsNGUIButtonClicked = true;
        base.OnPress(isPressed);
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
