// Stands in for the Unity engine: cameras, colliders, 3D queries, 2D bodies and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        internal static string[] s_Names;
        /// <summary>
        /// Layer names come from this fixed table, not from project settings as in Unity, and a
        /// name outside it gives -1.
        /// </summary>
        internal static void ResetNames() { s_Names = new string[32]; s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI"; s_Names[8] = "Ground"; s_Names[9] = "Chocolate"; }
        static LayerMask() { ResetNames(); }
        public static int NameToLayer(string name) => Array.IndexOf(s_Names, name);
        public static int GetMask(params string[] names) { int m = 0; foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelWidth / (float)pixelHeight;
        float TanHalf => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        // Camera-space point (z forward) for a screen point at depth z.
        Vector3 ScreenToLocal(Vector3 p, float z)
        {
            float nx = p.x / pixelWidth * 2 - 1, ny = p.y / pixelHeight * 2 - 1;
            float hy = orthographic ? orthographicSize : TanHalf * z;
            return new Vector3(nx * hy * aspect, ny * hy, z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var t = transform;
            var near = ScreenToLocal(p, nearClipPlane);
            var dir = orthographic ? Vector3.forward : near;
            return new Ray(t.position + t.rotation * near, t.rotation * dir);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * ScreenToLocal(p, p.z);
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float hy = orthographic ? orthographicSize : TanHalf * l.z;
            return new Vector3((l.x / (hy * aspect) + 1) / 2 * pixelWidth, (l.y / hy + 1) / 2 * pixelHeight, l.z);
        }
        // The renderer stand-in draws nothing: the target is left cleared.
        public void Render() { targetTexture?.Clear(clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox ? backgroundColor : Color.clear); }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal Vector3 m_Center;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        internal Vector3 WorldCenter => transform.TransformPoint(m_Center);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        // World box: centre, axes and half extents.
        internal void Box(out Vector3 c, out Vector3[] axes, out Vector3 half)
        {
            var t = transform; var r = t.rotation; var s = t.lossyScale;
            c = WorldCenter; axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            half = new Vector3(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y), MathF.Abs(size.z * s.z)) / 2;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z))); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;

        static IEnumerable<Collider> Colliders(int mask)
        {
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (go.m_Destroyed || (mask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components) if (c is Collider col && col.enabled) yield return col;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }

        // All hits, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
                if (Hit(c, ray, out float d, out Vector3 n) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Hit(Collider c, Ray ray, out float dist, out Vector3 normal)
        {
            dist = 0; normal = default;
            if (c is SphereCollider s)
            {
                var oc = ray.origin - s.WorldCenter; float r = s.WorldRadius;
                float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
                if (q <= 0 || disc < 0 || b > 0) return false;
                dist = -b - MathF.Sqrt(disc); normal = (ray.GetPoint(dist) - s.WorldCenter).normalized;
                return true;
            }
            // Only sphere and box colliders can be hit and any other collider gives no hit, while
            // Unity tests every collider shape.
            if (!(c is BoxCollider box)) return false;
            var t = box.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformVector(ray.direction);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = box.center[i] - box.size[i] / 2, hi = box.center[i] + box.size[i] / 2;
                if (MathF.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                float sg = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sg = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                tmax = MathF.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0) return false;
            dist = tmin;
            var ln = Vector3.zero; if (axis >= 0) ln[axis] = sign;
            normal = (t.rotation * ln).normalized;
            return true;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            var axes = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward };
            var r = new List<Collider>();
            foreach (var c in Colliders(layerMask))
            {
                if (c is BoxCollider b) { b.Box(out var bc, out var ba, out var bh); if (BoxBox(center, axes, halfExtents, bc, ba, bh)) r.Add(c); }
                else if (c is SphereCollider s && SphereBox(s.WorldCenter, s.WorldRadius, center, axes, halfExtents)) r.Add(c);
            }
            return r.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var r = new List<Collider>();
            foreach (var c in Colliders(layerMask))
            {
                if (c is BoxCollider b) { b.Box(out var bc, out var ba, out var bh); if (SphereBox(position, radius, bc, ba, bh)) r.Add(c); }
                else if (c is SphereCollider s && Vector3.Distance(s.WorldCenter, position) <= radius + s.WorldRadius) r.Add(c);
            }
            return r.ToArray();
        }

        static bool SphereBox(Vector3 p, float r, Vector3 c, Vector3[] axes, Vector3 half)
        {
            var d = p - c; var closest = c;
            for (int i = 0; i < 3; i++) closest += axes[i] * Math.Clamp(Vector3.Dot(d, axes[i]), -half[i], half[i]);
            return (closest - p).sqrMagnitude <= r * r;
        }

        // Separating-axis test of two oriented boxes.
        static bool BoxBox(Vector3 ca, Vector3[] a, Vector3 ha, Vector3 cb, Vector3[] b, Vector3 hb)
        {
            var axes = new List<Vector3>(a); axes.AddRange(b);
            foreach (var x in a) foreach (var y in b) { var n = Vector3.Cross(x, y); if (n.sqrMagnitude > 1e-8f) axes.Add(n.normalized); }
            var d = cb - ca;
            foreach (var l in axes)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += MathF.Abs(Vector3.Dot(a[i], l)) * ha[i]; rb += MathF.Abs(Vector3.Dot(b[i], l)) * hb[i]; }
                if (MathF.Abs(Vector3.Dot(d, l)) > ra + rb) return false;
            }
            return true;
        }
    }

    // 2D ----------------------------------------------------------------------------------------------
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        [NonSerialized] internal Vector2 m_Force;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { if (mode == ForceMode2D.Impulse) velocity += force / mass; else m_Force += force; }
    }

    public class Collider2D : Component
    {
        public bool enabled = true, isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal void Box(out Vector2 c, out Vector2 half)
        {
            c = transform.TransformPoint(offset); var s = transform.lossyScale;
            half = new Vector2(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y)) / 2;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public Collider2D collider, otherCollider;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> s_Contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        // Moves dynamic and kinematic bodies one step; dynamic bodies stop against other boxes and report new contacts.
        internal static void Simulate(float dt)
        {
            var boxes = new List<BoxCollider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                {
                    if (c is BoxCollider2D b && b.enabled) boxes.Add(b);
                    if (c is Rigidbody2D r && r.simulated && r.bodyType != RigidbodyType2D.Static) bodies.Add(r);
                }
            }
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var enter = new List<(BoxCollider2D, BoxCollider2D, Vector2)>();
            foreach (var body in bodies)
            {
                bool dyn = body.bodyType == RigidbodyType2D.Dynamic;
                if (dyn) body.velocity += (gravity * body.gravityScale + body.m_Force / body.mass) * dt;
                body.m_Force = default;
                body.position += body.velocity * dt;
                if (!dyn) continue;
                foreach (var mine in boxes)
                {
                    // Trigger boxes are skipped on both sides, so no OnTriggerEnter2D is ever
                    // sent, unlike Unity.
                    if (mine.attachedRigidbody != body || mine.isTrigger) continue;
                    foreach (var other in boxes)
                    {
                        if (other.attachedRigidbody == body || other.isTrigger) continue;
                        mine.Box(out var ca, out var ha); other.Box(out var cb, out var hb);
                        // Boxes are compared as axis-aligned, with rotation ignored, unlike Unity.
                        // Example: my half (0.5, 0.5) at (0, 0.9) against half (2, 0.5) at (0, 0)
                        // gives ox = 2.5 and oy = 0.1, so n = (0, 1) and the body is pushed up by
                        // 0.1.
                        float ox = ha.x + hb.x - MathF.Abs(ca.x - cb.x), oy = ha.y + hb.y - MathF.Abs(ca.y - cb.y);
                        if (ox < -1e-4f || oy < -1e-4f) continue;
                        var n = ox < oy ? new Vector2(Mathf.Sign(ca.x - cb.x), 0) : new Vector2(0, Mathf.Sign(ca.y - cb.y));
                        if (ox > 0 && oy > 0) body.position += n * MathF.Min(ox, oy);
                        float into = Vector3.Dot(body.velocity, n);
                        // The velocity into the other box is simply removed, with no bounce or
                        // friction, where Unity applies the physics material.
                        if (into < 0) body.velocity -= n * into;
                        var key = Key(mine, other);
                        // Only the first step of a contact is reported, and OnCollisionStay2D and
                        // OnCollisionExit2D are never sent, unlike Unity.
                        if (now.Add(key) && !s_Contacts.Contains(key)) enter.Add((mine, other, n));
                    }
                }
            }
            s_Contacts = now;
            foreach (var (a, b, n) in enter)
            {
                // The contact point is the first box's transform position, not the touching point
                // Unity computes.
                var p = (Vector2)a.transform.position;
                Send(a, b, n, p); Send(b, a, -n, p);
            }
        }

        static (BoxCollider2D, BoxCollider2D) Key(BoxCollider2D a, BoxCollider2D b) => a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);

        static void Send(BoxCollider2D self, BoxCollider2D other, Vector2 normal, Vector2 point)
        {
            if (self.m_Destroyed || other.m_Destroyed) return;
            var rb = self.attachedRigidbody; var orb = other.attachedRigidbody;
            var col = new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = orb, otherRigidbody = rb,
                relativeVelocity = (orb != null ? orb.velocity : Vector2.zero) - (rb != null ? rb.velocity : Vector2.zero),
                contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } }
            };
            self.gameObject.SendMessage("OnCollisionEnter2D", col);
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage("OnCollisionEnter2D", col);
        }
    }
}
