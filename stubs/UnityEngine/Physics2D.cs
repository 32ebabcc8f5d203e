// Stand-in for Unity's 2D colliders: Collider2D and CircleCollider2D, with point tests in world space.
namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>True when the point lies within the circle, scaled as the object is.</summary>
        public override bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Vector3 scale = transform.lossyScale;
            Vector2 center = transform.TransformPoint(offset);
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return (point - center).sqrMagnitude <= r * r;
        }
    }
}
