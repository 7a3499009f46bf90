// Stand-in for the game engine (UnityEngine): 2D colliders and Physics2D.Raycast for the meteor.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
    }

    public static class Physics2D
    {
        /// <summary>The nearest active collider along the ray; a ray that starts inside one hits it at once.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D best = new RaycastHit2D();
            float nearest = float.MaxValue;
            direction = direction.normalized;
            foreach (Collider2D c in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()))
                if (c.Cast(origin, direction, out float t, out Vector2 normal) && t < nearest)
                {
                    nearest = t;
                    best = new RaycastHit2D { collider = c, point = origin + direction * t, normal = t == 0 ? -direction : normal };
                }
            return best;
        }
    }

    public abstract class Collider2D : Component
    {
        internal abstract bool Cast(Vector2 origin, Vector2 direction, out float t, out Vector2 normal);
        public abstract Vector2 ClosestPoint(Vector2 position);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        Vector2 Half => new Vector2(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y)) / 2;

        internal override bool Cast(Vector2 origin, Vector2 direction, out float t, out Vector2 normal)
        {
            Vector2 o = Vector2.Rotate(origin - transform.position, -transform.angle), d = Vector2.Rotate(direction, -transform.angle), h = Half;
            float enter = 0, exit = float.MaxValue;
            Vector2 n = new Vector2(0, 0);
            for (int axis = 0; axis < 2; axis++)
            {
                float oi = axis == 0 ? o.x : o.y, di = axis == 0 ? d.x : d.y, hi = axis == 0 ? h.x : h.y;
                if (Math.Abs(di) < 1e-7f) { if (Math.Abs(oi) > hi) { t = 0; normal = n; return false; } continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); n = axis == 0 ? new Vector2(-Math.Sign(di), 0) : new Vector2(0, -Math.Sign(di)); }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            t = enter;
            normal = Vector2.Rotate(n, transform.angle);
            return enter <= exit;
        }

        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 p = Vector2.Rotate(position - transform.position, -transform.angle), h = Half;
            p = new Vector2(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y));
            return Vector2.Rotate(p, transform.angle) + transform.position;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// Only the object's own localScale counts here, where Unity scales a collider by its world
        /// scale, parents included.
        /// </summary>
        float Radius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));

        internal override bool Cast(Vector2 origin, Vector2 direction, out float t, out Vector2 normal)
        {
            Vector2 oc = origin - transform.position;
            float b = Vector2.Dot(oc, direction), c = Vector2.Dot(oc, oc) - Radius * Radius, disc = b * b - c;
            t = c <= 0 ? 0 : -b - (float)Math.Sqrt(Math.Max(disc, 0));
            normal = (origin + direction * t - transform.position).normalized;
            return c <= 0 || (disc >= 0 && t >= 0);
        }

        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 d = position - transform.position;
            return d.magnitude <= Radius ? position : (Vector2)transform.position + d.normalized * Radius;
        }
    }
}
