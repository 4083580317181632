// Stand-in for the Unity engine: a plain 2D physics of boxes (bodies move by their velocity, are
// pushed out of walls, and triggers and collisions are reported), as the game's scripts use it.
// Not Unity's physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract (Vector2 min, Vector2 max) Box();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The world rectangle around the scaled and turned box.</summary>
        internal override (Vector2 min, Vector2 max) Box()
        {
            // A turned box is replaced by the axis-aligned rectangle around its corners, so it
            // reaches further than in Unity, which collides the turned shape itself.
            var corners = new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
                .Select(c => (Vector2)transform.TransformPoint(new Vector2(offset.x + c.x * size.x, offset.y + c.y * size.y))).ToList();
            return (new Vector2(corners.Min(c => c.x), corners.Min(c => c.y)), new Vector2(corners.Max(c => c.x), corners.Max(c => c.y)));
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        private static readonly bool[,] ignored = new bool[32, 32];
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        private static List<Collider2D> Colliders() => Engine.FindAll<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            // Colliders are tested by that rectangle, not by their true shape as in Unity.
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).Where(c =>
            {
                var (min, max) = c.Box();
                var nearest = new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
                return Vector2.Distance(nearest, point) <= radius;
            }).ToArray();
        }

        /// <summary>How far the boxes of a and b overlap, and the normal from b towards a; null when apart.</summary>
        private static (float depth, Vector2 normal)? Overlap(Collider2D a, Collider2D b)
        {
            var (aMin, aMax) = a.Box();
            var (bMin, bMax) = b.Box();
            float x = Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x);
            float y = Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y);
            if (x <= 0 || y <= 0)
            {
                return null;
            }
            if (x < y)
            {
                return (x, new Vector2(aMin.x + aMax.x >= bMin.x + bMax.x ? 1 : -1, 0));
            }
            return (y, new Vector2(0, aMin.y + aMax.y >= bMin.y + bMax.y ? 1 : -1));
        }

        /// <summary>Once a frame after FixedUpdate: moves the bodies, reports contacts, pushes bodies out
        /// of solid colliders that have no body.</summary>
        internal static void Step()
        {
            foreach (var body in Engine.FindAll<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy))
            {
                // Only the velocity moves a body: no gravity, drag or mass apply, whereas a
                // dynamic Unity body also falls under Physics2D.gravity by default.
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ignored[a.gameObject.layer, b.gameObject.layer] || !(Overlap(a, b) is var (depth, normal)))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool entering = !touching.Contains((a, b));
                    var aBody = a.GetComponent<Rigidbody2D>();
                    var bBody = b.GetComponent<Rigidbody2D>();
                    // Trigger messages are sent even when neither collider has a Rigidbody2D,
                    // which Unity requires.
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = entering ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        messages.Add(() => Engine.Send(a.gameObject, message, b));
                        messages.Add(() => Engine.Send(b.gameObject, message, a));
                    }
                    else if (aBody != null || bBody != null)
                    {
                        if (entering)
                        {
                            var aNormal = new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { normal = normal } } };
                            var bNormal = new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { normal = -normal } } };
                            messages.Add(() => Engine.Send(a.gameObject, "OnCollisionEnter2D", aNormal));
                            messages.Add(() => Engine.Send(b.gameObject, "OnCollisionEnter2D", bNormal));
                        }
                        // Two dynamic bodies are not pushed apart here, and no OnCollisionStay2D
                        // or OnCollisionExit2D is ever sent, unlike Unity.
                        if (aBody != null && bBody is null)
                        {
                            aBody.transform.position += (Vector3)(normal * depth);
                        }
                        else if (bBody != null && aBody is null)
                        {
                            bBody.transform.position -= (Vector3)(normal * depth);
                        }
                    }
                }
            }
            foreach (var (a, b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
            {
                messages.Add(() => Exit(a, b));
                messages.Add(() => Exit(b, a));
            }
            touching = now;
            foreach (var message in messages)
            {
                message();
            }
        }

        private static void Exit(Collider2D self, Collider2D other)
        {
            if (!self.gameObject.destroyed)
            {
                Engine.Send(self.gameObject, "OnTriggerExit2D", other);
            }
        }
    }
}
