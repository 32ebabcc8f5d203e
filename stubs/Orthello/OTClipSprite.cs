// Stand-in for Orthello's OTClipSprite: a sprite drawn clipped to a part of it (a progress bar); the part is kept.
using UnityEngine;

public class OTClipSprite : OTSprite
{
    float m_clipFactor = 1f;

    /// <summary>The part shown, from 0 to 1.</summary>
    public float clipFactor
    {
        get { return m_clipFactor; }
        set { m_clipFactor = Mathf.Clamp01(value); }
    }
}
