// Stand-in for the Unity engine's 2D physics queries (not Unity's code): ray and box casts over BoxCollider2D, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal Vector2[] Corners()
        {
            Transform t = transform;
            Vector2 h = size / 2;
            return new Vector2[]
            {
                t.TransformPoint(offset + new Vector2(-h.x, -h.y)),
                t.TransformPoint(offset + new Vector2(h.x, -h.y)),
                t.TransformPoint(offset + new Vector2(h.x, h.y)),
                t.TransformPoint(offset + new Vector2(-h.x, h.y)),
            };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider is null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return !(hit.collider is null);
        }
    }

    public static class Physics2D
    {
        static IEnumerable<BoxCollider2D> Colliders(int layerMask)
        {
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is BoxCollider2D b && b.enabled)
                        {
                            yield return b;
                        }
                    }
                }
            }
        }

        // Colliders that contain the ray's origin are not reported (queries start in colliders: off).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            // The default mask of ~0 takes every layer, while Unity's default,
            // Physics2D.DefaultRaycastLayers, leaves out the Ignore Raycast layer. Also, with
            // Unity's default queriesStartInColliders setting of true, a collider that holds the
            // origin is reported at distance 0.
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (BoxCollider2D b in Colliders(layerMask))
            {
                Vector2[] p = b.Corners();
                Vector2 center = (p[0] + p[2]) / 2;
                float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
                for (int i = 0; i < 4 && enter <= leave; i++)
                {
                    Vector2 a = p[i], e = p[(i + 1) % 4];
                    var n = new Vector2(e.y - a.y, a.x - e.x);
                    if (Vector2.Dot(n, center - a) > 0)
                    {
                        n = -n;
                    }
                    float den = Vector2.Dot(n, d), num = Vector2.Dot(n, a - origin);
                    if (den == 0)
                    {
                        leave = num < 0 ? float.NegativeInfinity : leave;
                    }
                    else if (den < 0)
                    {
                        enter = Math.Max(enter, num / den);
                    }
                    else
                    {
                        leave = Math.Min(leave, num / den);
                    }
                }
                if (enter > 0 && enter <= leave && enter <= distance && enter < best.distance)
                {
                    best = new RaycastHit2D { collider = b, point = origin + d * enter, distance = enter };
                }
            }
            return best.collider is null ? new RaycastHit2D() : best;
        }

        // Only the overlap at the start is tested (what a cast of distance 0 does); direction and distance are not swept.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            float a = angle * Mathf.Deg2Rad;
            Vector2 ax = new Vector2((float)Math.Cos(a), (float)Math.Sin(a)), ay = new Vector2(-ax.y, ax.x), h = size / 2;
            Vector2[] q = { origin - ax * h.x - ay * h.y, origin + ax * h.x - ay * h.y, origin + ax * h.x + ay * h.y, origin - ax * h.x + ay * h.y };
            var hits = new List<RaycastHit2D>();
            foreach (BoxCollider2D b in Colliders(layerMask))
            {
                Vector2[] p = b.Corners();
                if (!Separated(p, q) && !Separated(q, p))
                {
                    Vector2 c = (p[0] + p[2]) / 2 - origin;
                    float x = Mathf.Clamp(Vector2.Dot(c, ax), -h.x, h.x), y = Mathf.Clamp(Vector2.Dot(c, ay), -h.y, h.y);
                    // Each hit keeps distance 0 and no normal, and hits come in scene order rather
                    // than sorted by distance as in Unity. The point is the collider's centre
                    // clamped into the query box, not a contact point.
                    hits.Add(new RaycastHit2D { collider = b, point = origin + ax * x + ay * y });
                }
            }
            return hits.ToArray();
        }

        static bool Separated(Vector2[] p, Vector2[] q)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector2 e = p[(i + 1) % 4] - p[i];
                var n = new Vector2(-e.y, e.x);
                float pMin = float.PositiveInfinity, pMax = float.NegativeInfinity, qMin = pMin, qMax = pMax;
                for (int j = 0; j < 4; j++)
                {
                    float a = Vector2.Dot(n, p[j]), b = Vector2.Dot(n, q[j]);
                    pMin = Math.Min(pMin, a);
                    pMax = Math.Max(pMax, a);
                    qMin = Math.Min(qMin, b);
                    qMax = Math.Max(qMax, b);
                }
                if (pMax < qMin || qMax < pMin)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
