// Stand-in for Unity's 2D physics: bodies moved by forces and drag, circle colliders, plain
// elastic contacts with their collision and trigger messages, and overlap queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        internal Vector2 force;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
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

        internal virtual float WorldRadius { get { return 0f; } }

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
        public Vector2 relativeVelocity;
    }

    /// <summary>Seen from the receiver: collider, rigidbody and gameObject are the other's.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Engine.ActiveComponents<Collider2D>().Where(c => (c.WorldCenter - point).magnitude <= radius + c.WorldRadius).ToArray();
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>One step: forces and drag move the bodies, then contacts are resolved and reported.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Engine.ActiveComponents<Rigidbody2D>())
            {
                // This stub applies no gravity, unlike Unity, where dynamic bodies accelerate by
                // Physics2D.gravity times their gravityScale.
                body.velocity += body.force / body.mass * dt;
                body.velocity *= 1f / (1f + dt * body.drag);
                body.force = Vector2.zero;
                body.position += body.velocity * dt;
            }

            List<Collider2D> colliders = Engine.ActiveComponents<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var reports = new List<KeyValuePair<string, object[]>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody;
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB) || ignored.Contains((a, b)))
                    {
                        continue;
                    }
                    Vector2 delta = b.WorldCenter - a.WorldCenter;
                    float distance = delta.magnitude;
                    float overlap = a.WorldRadius + b.WorldRadius - distance;
                    if (overlap < 0f)
                    {
                        continue;
                    }
                    var key = (a, b);
                    bool wasTouching = touching.Contains(key);
                    now.Add(key);
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = wasTouching ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        reports.Add(new KeyValuePair<string, object[]>(message, new object[] { a, b }));
                        continue;
                    }
                    Vector2 normal = distance > 1e-5f ? delta / distance : Vector2.right;
                    Vector2 velocityA = bodyA == null ? Vector2.zero : bodyA.velocity;
                    Vector2 velocityB = bodyB == null ? Vector2.zero : bodyB.velocity;
                    Vector2 point = a.WorldCenter + normal * (a.WorldRadius - overlap * 0.5f);
                    Resolve(bodyA, bodyB, normal, overlap);
                    string collisionMessage = wasTouching ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    reports.Add(new KeyValuePair<string, object[]>(collisionMessage, new object[] { MakeCollision(a, b, point, -normal, velocityB - velocityA), MakeCollision(b, a, point, normal, velocityA - velocityB) }));
                }
            }
            foreach (var ended in touching.Where(k => !now.Contains(k)))
            {
                Collider2D a = ended.Item1;
                Collider2D b = ended.Item2;
                if (a.state.destroyed || b.state.destroyed)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    reports.Add(new KeyValuePair<string, object[]>("OnTriggerExit2D", new object[] { a, b }));
                }
                else
                {
                    Vector2 normal = (b.WorldCenter - a.WorldCenter).normalized;
                    reports.Add(new KeyValuePair<string, object[]>("OnCollisionExit2D", new object[] { MakeCollision(a, b, a.WorldCenter, -normal, Vector2.zero), MakeCollision(b, a, b.WorldCenter, normal, Vector2.zero) }));
                }
            }
            touching = now;

            foreach (var report in reports)
            {
                object first = report.Value[0];
                object second = report.Value[1];
                if (first is Collision2D)
                {
                    SendTo(((Collision2D)first).otherCollider.gameObject, report.Key, first);
                    SendTo(((Collision2D)second).otherCollider.gameObject, report.Key, second);
                }
                else
                {
                    SendTo(((Collider2D)first).gameObject, report.Key, second);
                    SendTo(((Collider2D)second).gameObject, report.Key, first);
                }
            }
        }

        private static void SendTo(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                // Disabled MonoBehaviours get no collision or trigger messages here. Unity sends
                // these messages to disabled MonoBehaviours as well.
                if (b.isActiveAndEnabled)
                {
                    Engine.Send(b, message, argument);
                }
            }
        }

        private static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 point, Vector2 normal, Vector2 relativeVelocity)
        {
            return new Collision2D
            {
                collider = other,
                otherCollider = self,
                rigidbody = other.attachedRigidbody,
                otherRigidbody = self.attachedRigidbody,
                contacts = new[] { new ContactPoint2D { point = point, normal = normal, relativeVelocity = relativeVelocity } }
            };
        }

        /// <summary>Pushes the bodies apart by their inverse masses and swaps their speeds along the normal, elastically.</summary>
        private static void Resolve(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float overlap)
        {
            float inverseA = a == null ? 0f : 1f / a.mass;
            float inverseB = b == null ? 0f : 1f / b.mass;
            float inverseSum = inverseA + inverseB;
            if (a != null)
            {
                a.position -= normal * (overlap * inverseA / inverseSum);
            }
            if (b != null)
            {
                b.position += normal * (overlap * inverseB / inverseSum);
            }
            Vector2 relative = (b == null ? Vector2.zero : b.velocity) - (a == null ? Vector2.zero : a.velocity);
            float approach = Vector2.Dot(relative, normal);
            if (approach >= 0f)
            {
                return;
            }
            // Every contact is fully elastic in this stub. Unity's default bounciness is zero, so
            // there bodies without a bouncy physics material do not rebound.
            float impulse = -2f * approach / inverseSum;
            if (a != null)
            {
                a.velocity -= normal * (impulse * inverseA);
            }
            if (b != null)
            {
                b.velocity += normal * (impulse * inverseB);
            }
        }
    }
}
