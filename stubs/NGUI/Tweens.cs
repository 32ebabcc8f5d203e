// Stand-in for NGUI's tweens: UITweener runs from its start to its end over its duration in the frame loop
// (once, looping or ping-pong), applies each step's value, and when a one-shot run ends calls its onFinished
// delegates. TweenPosition, TweenScale and TweenColor apply the value to the transform or the widget.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // How far along the tween is, 0 at the start and 1 at the end, and which way it runs.
    [SerializeField] float m_factor;
    [SerializeField] int m_direction = 1;
    bool m_running;

    protected virtual void Awake() { CaptureCurrent(); }

    protected virtual void OnEnable() { m_running = false; }

    protected virtual void Update()
    {
        if (!m_running)
        {
            // The first frame of a run shows where it starts.
            m_running = true;
            Sample(m_factor, false);
            return;
        }
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        m_factor += step * m_direction;

        if (style == Style.Loop)
        {
            if (m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
            else if (m_factor < 0f) m_factor += Mathf.Ceil(-m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = 2f - m_factor;
                m_direction = -1;
            }
            else if (m_factor < 0f)
            {
                m_factor = -m_factor;
                m_direction = 1;
            }
            m_factor = Mathf.Clamp01(m_factor);
        }

        if (style == Style.Once && (m_factor >= 1f || m_factor <= 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            Sample(m_factor, true);
            enabled = false;
            Finished();
        }
        else
        {
            Sample(m_factor, false);
        }
    }

    void Finished() { EventDelegate.Execute(onFinished); }

    // Applies the value at that point of the tween, eased by the method.
    void Sample(float factor, bool isFinished)
    {
        float t = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f); break;
            case Method.EaseOut: t = Mathf.Sin(t * Mathf.PI * 0.5f); break;
            case Method.EaseInOut: t = t * t * (3f - 2f * t); break;
        }
        OnUpdate(t, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // A tween added to an object with its ends unset starts and ends at the object's present value until told otherwise.
    protected abstract void CaptureCurrent();

    internal void Play(bool forward)
    {
        m_direction = forward ? 1 : -1;
        m_running = false;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Plays the other way from where the tween stands.</summary>
    public void Toggle()
    {
        Play(m_direction < 0);
    }

    /// <summary>The object's tween of that kind, made if missing, set to run once from the start over the duration.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponents<T>().FirstOrDefault();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.m_factor = 0f;
        comp.m_direction = 1;
        comp.m_running = false;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    // Ends at once when the duration is nothing.
    internal void FinishIfInstant()
    {
        if (duration > 0f) return;
        m_factor = 1f;
        Sample(1f, true);
        enabled = false;
        Finished();
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace) transform.position = value;
            else transform.localPosition = value;
        }
    }

    protected override void CaptureCurrent()
    {
        if (from == Vector3.zero && to == Vector3.zero) from = to = value;
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        comp.FinishIfInstant();
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void CaptureCurrent()
    {
        if (from == Vector3.one && to == Vector3.one) from = to = value;
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        comp.FinishIfInstant();
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    [SerializeField] Color m_own = Color.white;

    /// <summary>The colour of the object's widget, else of its sprite renderer or renderer's material;
    /// kept by the tween itself when the object has none of these.</summary>
    public Color value
    {
        get
        {
            UIWidget w = gameObject.GetComponents<UIWidget>().FirstOrDefault();
            if (w != null) return w.color;
            SpriteRenderer sr = gameObject.GetComponents<SpriteRenderer>().FirstOrDefault();
            if (sr != null) return sr.color;
            Renderer r = gameObject.GetComponents<Renderer>().FirstOrDefault();
            if (r != null) return r.material.color;
            return m_own;
        }
        set
        {
            m_own = value;
            UIWidget w = gameObject.GetComponents<UIWidget>().FirstOrDefault();
            if (w != null)
            {
                w.color = value;
                return;
            }
            SpriteRenderer sr = gameObject.GetComponents<SpriteRenderer>().FirstOrDefault();
            if (sr != null)
            {
                sr.color = value;
                return;
            }
            Renderer r = gameObject.GetComponents<Renderer>().FirstOrDefault();
            if (r != null) r.material.color = value;
        }
    }

    protected override void CaptureCurrent()
    {
        if (from == Color.white && to == Color.white) from = to = value;
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        comp.FinishIfInstant();
        return comp;
    }
}
