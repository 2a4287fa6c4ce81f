// Part of the Unity stand-in (stubs/Engine): 2D physics with circles only, written from what src/
// calls. Not Unity's code.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }

        internal abstract float Radius { get; }

        internal bool InWorld => enabled && Alive && go.activeInHierarchy;

        internal bool Contains(Vector2 point) => ((Vector2)transform.position - point).sqrMagnitude <= Radius * Radius;
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override float Radius => radius;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Host.colliders.Where(c => c.InWorld && Overlap(c.transform.position, c.Radius, point, radius)).ToArray();

        private static bool Overlap(Vector2 a, float radiusA, Vector2 b, float radiusB)
        {
            float reach = radiusA + radiusB;
            return (a - b).sqrMagnitude < reach * reach;
        }

        /// <summary>
        /// One fixed step: bodies move axis by axis, stopped where a solid collider would start to
        /// overlap another object's; then trigger enters and exits for colliders under a body.
        /// </summary>
        internal static void Simulate()
        {
            var bodies = Host.bodies.Where(b => b.Alive && b.gameObject.activeInHierarchy)
                .Select(b => (body: b, own: Host.Collect(b.transform, new List<GameObject>())
                    .SelectMany(g => g.components.OfType<Collider2D>()).ToList())).ToList();
            foreach ((Rigidbody2D body, List<Collider2D> own) in bodies)
            {
                // Velocity is applied as set, with no gravity, mass or drag, unlike Unity's
                // default Rigidbody2D, which also falls under gravity.
                Vector2 move = body.velocity * (Host.Step * Time.timeScale);
                foreach (Vector2 axis in new[] { new Vector2(move.x, 0f), new Vector2(0f, move.y) })
                {
                    // If the full move along an axis would bring a solid collider into a new
                    // overlap, that axis is skipped for the whole step. The body stops short
                    // instead of moving up to contact, and no OnCollisionEnter2D is sent as it
                    // would be in Unity.
                    if (axis != Vector2.zero && !Blocked(own, axis))
                    {
                        body.transform.position += (Vector3)axis;
                    }
                }
            }

            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in bodies.SelectMany(b => b.own).Where(c => c.InWorld))
            {
                foreach (Collider2D b in Host.colliders)
                {
                    if (b.go != a.go && (a.isTrigger || b.isTrigger) && b.InWorld &&
                        Overlap(a.transform.position, a.Radius, b.transform.position, b.Radius))
                    {
                        touching.Add(a.order < b.order ? (a, b) : (b, a));
                    }
                }
            }

            foreach ((Collider2D a, Collider2D b) in touching.Where(pair => !_touching.Contains(pair)).ToList())
            {
                Host.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                Host.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }

            foreach ((Collider2D a, Collider2D b) in _touching.Where(pair => !touching.Contains(pair)).ToList())
            {
                if (a.Alive && b.Alive)
                {
                    Host.SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    Host.SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            }

            _touching = touching;
        }

        private static bool Blocked(List<Collider2D> own, Vector2 move)
        {
            foreach (Collider2D a in own)
            {
                if (a.isTrigger || !a.InWorld)
                {
                    continue;
                }

                Vector2 from = a.transform.position, to = from + move;
                foreach (Collider2D b in Host.colliders)
                {
                    if (!b.isTrigger && b.InWorld && !own.Contains(b) && !Overlap(from, a.Radius, b.transform.position, b.Radius) &&
                        Overlap(to, a.Radius, b.transform.position, b.Radius))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
