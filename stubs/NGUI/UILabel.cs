// Stand-in for NGUI's UILabel and NGUIText: a label keeps its text, font settings and overflow; with a
// resizing overflow its size follows the text, measured plainly (fixed-width characters, one line per line break).
using System;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Effect { None, Shadow, Outline }

    [SerializeField] string m_text = "";
    [SerializeField] Font m_font;
    [SerializeField] int m_fontSize = 16;
    [SerializeField] FontStyle m_fontStyle = FontStyle.Normal;
    [SerializeField] Overflow m_overflow = Overflow.ShrinkContent;
    [SerializeField] NGUIText.Alignment m_alignment = NGUIText.Alignment.Automatic;
    [SerializeField] int m_maxLineCount;
    [SerializeField] int m_spacingX;
    [SerializeField] int m_spacingY;
    [SerializeField] Effect m_effect = Effect.None;

    public string text
    {
        get { return m_text; }
        set
        {
            string v = value ?? "";
            if (m_text == v) return;
            m_text = v;
            FitToText();
            MarkAsChanged();
        }
    }

    public Font trueTypeFont
    {
        get { return m_font; }
        set
        {
            m_font = value;
            MarkAsChanged();
        }
    }

    public int fontSize
    {
        get { return m_fontSize; }
        set
        {
            m_fontSize = Mathf.Max(0, value);
            FitToText();
            MarkAsChanged();
        }
    }

    public FontStyle fontStyle
    {
        get { return m_fontStyle; }
        set
        {
            m_fontStyle = value;
            MarkAsChanged();
        }
    }

    public Overflow overflowMethod
    {
        get { return m_overflow; }
        set
        {
            m_overflow = value;
            FitToText();
            MarkAsChanged();
        }
    }

    public NGUIText.Alignment alignment
    {
        get { return m_alignment; }
        set
        {
            m_alignment = value;
            MarkAsChanged();
        }
    }

    /// <summary>The most lines shown; 0 for no limit.</summary>
    public int maxLineCount
    {
        get { return m_maxLineCount; }
        set
        {
            m_maxLineCount = Mathf.Max(0, value);
            FitToText();
            MarkAsChanged();
        }
    }

    public int spacingX
    {
        get { return m_spacingX; }
        set
        {
            m_spacingX = value;
            FitToText();
            MarkAsChanged();
        }
    }

    public int spacingY
    {
        get { return m_spacingY; }
        set
        {
            m_spacingY = value;
            FitToText();
            MarkAsChanged();
        }
    }

    public Effect effectStyle
    {
        get { return m_effect; }
        set
        {
            m_effect = value;
            MarkAsChanged();
        }
    }

    /// <summary>The size the text takes, in pixels: each character half the font size wide plus the spacing,
    /// each line the font size high plus the spacing.</summary>
    internal Vector2 printedSize
    {
        get
        {
            string[] lines = (m_text ?? "").Replace("\r", "").Split('\n');
            int count = m_maxLineCount > 0 ? Math.Min(lines.Length, m_maxLineCount) : lines.Length;
            int longest = 0;
            // Characters are counted as they stand, so NGUI markup such as colour tags adds width
            // here, while NGUI with encoding on leaves such tags unprinted.
            for (int i = 0; i < count; i++) longest = Math.Max(longest, lines[i].Length);
            float w = longest * (m_fontSize * 0.5f + m_spacingX);
            float h = count * m_fontSize + Math.Max(0, count - 1) * m_spacingY;
            return new Vector2(w, h);
        }
    }

    /// <summary>
    /// Only the two resizing overflows change the size here; under ShrinkContent and ClampContent
    /// the widget and font size stay as set, while NGUI shrinks the printed text to fit under
    /// ShrinkContent and cuts off what does not fit under ClampContent.
    /// </summary>
    void FitToText()
    {
        if (m_overflow == Overflow.ResizeFreely)
        {
            Vector2 size = printedSize;
            SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
        }
        else if (m_overflow == Overflow.ResizeHeight)
        {
            SetDimensions(width, Mathf.CeilToInt(printedSize.y));
        }
    }
}
