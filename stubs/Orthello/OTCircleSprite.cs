// Stand-in for Orthello's OTCircleSprite: a sprite drawn as a filled circle part (a loading ring); the part is kept.
using UnityEngine;

public class OTCircleSprite : OTSprite
{
    float m_fillFactor = 1f;

    /// <summary>The part filled, from 0 to 1.</summary>
    public float fillFactor
    {
        get { return m_fillFactor; }
        set { m_fillFactor = Mathf.Clamp01(value); }
    }
}
