// Stand-in for Orthello's OTAnimatingSprite: a sprite playing the framesets of its animation on simulated time;
// a played frameset finishes after its frames (frames / fps / speed seconds) and then calls onAnimationFinish.
using UnityEngine;

/// <summary>
/// Begin, which every Play variant calls, resets the clock, shows frame 0 and calls
/// onAnimationFinish at once when the framesets hold no frames; Update then turns elapsed time into
/// a step (time × fps × speed) and maps it into a cycle, so a lone ping-pong frameset of 4 frames
/// has a cycle of 6 and shows 0, 1, 2, 3, 2, 1. ShowPlayedFrame walks the framesets, subtracting
/// each one's frame count, then switches the sprite's container and sets the frame by name or by
/// start index. Assigning another animation stops play.
/// </summary>
public class OTAnimatingSprite : OTSprite
{
    public delegate void AnimationDelegate(OTAnimatingSprite sprite);

    public float speed = 1f;
    public bool looping = true;
    public bool playOnStart;
    /// <summary>The frameset played, or empty for the whole animation.</summary>
    public string animationFrameset = "";
    public AnimationDelegate onAnimationFinish;

    [SerializeField] OTAnimation m_animation;
    bool m_playing;
    bool m_paused;
    bool m_loop;
    float m_time;
    // The frames played: one frameset, or all of them in order.
    OTAnimationFrameset[] m_playFramesets = new OTAnimationFrameset[0];

    public new OTAnimation animation
    {
        get { return m_animation; }
        set
        {
            if (m_animation != value)
            {
                m_playing = false;
            }
            m_animation = value;
        }
    }

    public bool isPlaying
    {
        get { return m_playing && !m_paused; }
    }

    void Start()
    {
        if (playOnStart && m_animation != null && !m_playing)
        {
            if (string.IsNullOrEmpty(animationFrameset))
            {
                Play();
            }
            else
            {
                Play(animationFrameset);
            }
        }
    }

    /// <summary>Plays the whole animation, looping if looping is set.</summary>
    public void Play()
    {
        if (m_animation == null)
        {
            return;
        }
        animationFrameset = "";
        Begin(m_animation.framesets ?? new OTAnimationFrameset[0], looping);
    }

    /// <summary>Plays one frameset, looping if looping is set.</summary>
    public void Play(string framesetName)
    {
        Play(framesetName, looping);
    }

    public void PlayLoop(string framesetName)
    {
        Play(framesetName, true);
    }

    public void PlayOnce(string framesetName)
    {
        Play(framesetName, false);
    }

    void Play(string framesetName, bool loop)
    {
        OTAnimationFrameset frameset = m_animation != null ? m_animation.GetFrameset(framesetName) : null;
        if (frameset == null)
        {
            Debug.LogWarning("OTAnimatingSprite " + name + ": no frameset '" + framesetName + "' to play");
            return;
        }
        animationFrameset = framesetName;
        Begin(new[] { frameset }, loop);
    }

    void Begin(OTAnimationFrameset[] framesets, bool loop)
    {
        m_playFramesets = framesets;
        m_loop = loop;
        m_time = 0f;
        m_paused = false;
        m_playing = TotalFrames() > 0;
        ShowPlayedFrame(0);
        if (!m_playing)
        {
            Finish();
        }
    }

    /// <summary>Stops on the n-th frame of the frameset played (of the whole animation if none).</summary>
    public void ShowFrame(int n)
    {
        if (m_playFramesets.Length == 0 && m_animation != null)
        {
            m_playFramesets = m_animation.framesets ?? new OTAnimationFrameset[0];
        }
        m_playing = false;
        m_paused = false;
        ShowPlayedFrame(n);
    }

    public void Stop()
    {
        m_playing = false;
        m_paused = false;
    }

    public void Pauze()
    {
        if (m_playing)
        {
            m_paused = true;
        }
    }

    public void Resume()
    {
        m_paused = false;
    }

    protected override void Update()
    {
        base.Update();
        if (!m_playing || m_paused || m_animation == null)
        {
            return;
        }
        int total = TotalFrames();
        float fps = m_animation.fps * speed;
        if (total == 0 || fps <= 0f)
        {
            return;
        }
        m_time += Time.deltaTime;
        int step = (int)(m_time * fps);
        int cycle = CycleLength(total);
        if (!m_loop && step >= cycle)
        {
            m_playing = false;
            ShowPlayedFrame(FrameInCycle(cycle - 1, total));
            Finish();
            return;
        }
        ShowPlayedFrame(FrameInCycle(step % cycle, total));
    }

    void Finish()
    {
        if (onAnimationFinish != null)
        {
            onAnimationFinish(this);
        }
    }

    int TotalFrames()
    {
        int total = 0;
        foreach (OTAnimationFrameset frameset in m_playFramesets)
        {
            if (frameset != null)
            {
                total += frameset.frameCount;
            }
        }
        return total;
    }

    // A single ping-pong frameset plays forward and back again.
    bool PingPong()
    {
        return m_playFramesets.Length == 1 && m_playFramesets[0] != null && m_playFramesets[0].pingPong;
    }

    int CycleLength(int total)
    {
        return PingPong() && total > 1 ? 2 * total - 2 : total;
    }

    int FrameInCycle(int step, int total)
    {
        return PingPong() && step >= total ? 2 * total - 2 - step : step;
    }

    void ShowPlayedFrame(int n)
    {
        foreach (OTAnimationFrameset frameset in m_playFramesets)
        {
            if (frameset == null)
            {
                continue;
            }
            if (n < frameset.frameCount)
            {
                if (frameset.container != null && frameset.container != spriteContainer)
                {
                    spriteContainer = frameset.container;
                }
                if (frameset.frameNames != null && frameset.frameNames.Length > 0)
                {
                    frameName = frameset.frameNames[Mathf.Max(0, n)];
                }
                else
                {
                    frameIndex = frameset.startFrame + Mathf.Max(0, n);
                }
                return;
            }
            n -= frameset.frameCount;
        }
    }
}
