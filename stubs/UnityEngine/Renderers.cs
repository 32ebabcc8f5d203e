// Stand-in for Unity's other renderers and text: LineRenderer, MeshRenderer, TextMesh, ParticleSystem.
// They keep what the game sets on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        // as Unity's, a new line has two positions
        readonly List<Vector3> m_positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        float m_startWidth = 1f, m_endWidth = 1f;
        Color m_startColor = Color.white, m_endColor = Color.white;

        public void SetVertexCount(int count)
        {
            while (m_positions.Count < count) m_positions.Add(Vector3.zero);
            if (m_positions.Count > count) m_positions.RemoveRange(count, m_positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_positions[index] = position;
        }
        public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
        public void SetColors(Color start, Color end) { m_startColor = start; m_endColor = end; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public float offsetZ { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
    }
}
