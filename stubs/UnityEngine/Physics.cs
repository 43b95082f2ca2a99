// Stand-in for the Unity engine: a plain 2D physics with no solver. Bodies integrate their velocity
// (mass 1, no gravity or drag); overlapping circles get the collision and trigger messages, and
// nothing is pushed apart.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 force;
        float torque;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        /// <summary>Degrees about the z axis, kept in the transform.</summary>
        public float rotation
        {
            get { return transform.rotation.ZDegrees; }
            set { transform.rotation = Quaternion.AngleAxis(value, Vector3.forward); }
        }

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        public void AddTorque(float torque)
        {
            this.torque += torque;
        }

        internal void Integrate(float seconds)
        {
            velocity += force * seconds;
            angularVelocity += torque * seconds;
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * seconds);
            if (angularVelocity != 0)
            {
                rotation += angularVelocity * seconds;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach (var pair in new[] { (layer1, layer2), (layer2, layer1) })
            {
                if (ignore)
                {
                    ignoredLayers.Add(pair);
                }
                else
                {
                    ignoredLayers.Remove(pair);
                }
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayers.Contains((layer1, layer2));
        }

        /// <summary>
        /// Moves every body, then sends OnTriggerEnter2D (first step) and OnTriggerStay2D (every
        /// step) for pairs where either is a trigger, else OnCollisionEnter2D (first step).
        /// </summary>
        internal static void Step()
        {
            var live = Host.Objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var body in live.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                body.Integrate(Time.deltaTime);
            }

            // Sorted by left edge, so each shape meets only those that start before it ends.
            var shapes = live.SelectMany(o => o.components.OfType<CircleCollider2D>())
                .Where(c => c.enabled)
                .Select(c => (collider: c, body: c.attachedRigidbody, center: c.transform.position, radius: c.radius * Mathf.Abs(c.transform.localScale.x)))
                .OrderBy(shape => shape.center.x - shape.radius)
                .ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < shapes.Count; i++)
            {
                for (var j = i + 1; j < shapes.Count && shapes[j].center.x - shapes[j].radius < shapes[i].center.x + shapes[i].radius; j++)
                {
                    var a = shapes[i];
                    var b = shapes[j];
                    if ((a.body == null && b.body == null) || ReferenceEquals(a.body, b.body) || GetIgnoreLayerCollision(a.collider.gameObject.layer, b.collider.gameObject.layer))
                    {
                        continue;
                    }
                    // Radii come from the x scale alone, while Unity scales a circle collider by
                    // the larger of its absolute x and y scale.
                    var reach = a.radius + b.radius;
                    var offset = (Vector2)(a.center - b.center);
                    if (offset.sqrMagnitude >= reach * reach)
                    {
                        continue;
                    }
                    var pair = (a.collider, b.collider);
                    touching.Add(pair);
                    var first = !contacts.Contains(pair) && !contacts.Contains((b.collider, a.collider));
                    if (a.collider.isTrigger || b.collider.isTrigger)
                    {
                        if (first)
                        {
                            SendBoth(pair, "OnTriggerEnter2D", c => c);
                        }
                        SendBoth(pair, "OnTriggerStay2D", c => c);
                    }
                    else if (first)
                    {
                        SendBoth(pair, "OnCollisionEnter2D", c => new Collision2D(c));
                    }
                }
            }
            // Pairs that stop touching are dropped without any OnTriggerExit2D or
            // OnCollisionExit2D message, and touching solid pairs get no OnCollisionStay2D; Unity
            // sends all three.
            contacts = touching;
        }

        static void SendBoth((Collider2D a, Collider2D b) pair, string message, System.Func<Collider2D, object> argument)
        {
            Send(pair.a, message, argument(pair.b));
            Send(pair.b, message, argument(pair.a));
        }

        static void Send(Collider2D target, string message, object argument)
        {
            foreach (var script in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(script, message, argument);
            }
        }
    }
}
