// Stand-in for Unity's physics on axis-aligned boxes: colliders, Rigidbody, CharacterController,
// raycasts, overlap queries, and trigger and collision messages when two colliders start to touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
        public GameObject gameObject => collider.gameObject;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract Bounds? Box();
        public Bounds bounds => Box() ?? new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }
        internal bool Live => enabled && gameObject.activeInHierarchy && !destroyed;

        /// <summary>The world box around the given local box.</summary>
        internal Bounds WorldBox(Bounds local)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = m.MultiplyPoint3x4(c);
                min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
            }
            return new Bounds((min + max) / 2, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds? Box() => WorldBox(new Bounds(center, size));
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds? Box() => sharedMesh == null ? (Bounds?)null : WorldBox(sharedMesh.bounds);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;
        public Vector3 center;
        internal override Bounds? Box() => new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2));

        /// <summary>Moves the transform, then reports each solid collider it overlaps.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController, which slides along solid colliders, stops at
            // them and returns CollisionFlags, this moves the whole motion straight through
            // anything in the way and only reports the overlaps afterwards.
            transform.position += motion;
            Bounds own = bounds;
            foreach (Collider other in Physics.All().Where(c => c != this && !c.isTrigger && c.Box() is Bounds b && b.Intersects(own)))
                World.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit
                {
                    collider = other,
                    moveDirection = motion.normalized
                });
        }
    }

    public enum ForceMode { Force, Impulse }

    /// <summary>A body of mass 1; a kinematic one is moved by its transform alone.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> All() => World.Snapshot().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        static bool Moves(Collider c) => c is CharacterController || c.attachedRigidbody != null;

        /// <summary>Moves the bodies, then sends Enter messages for pairs that start to touch.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody r in World.Snapshot().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                if (!r.isKinematic)
                {
                    if (r.useGravity) r.velocity += gravity * dt;
                    r.transform.position += r.velocity * dt;
                }
            List<Collider> all = All();
            var boxes = all.Select(c => (c, b: c.Box())).Where(x => x.b != null).ToList();
            // Nothing is pushed apart here, so overlapping bodies keep moving through each other,
            // which Unity prevents. Only Enter messages are sent, never Stay or Exit.
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider a = boxes[i].c, b = boxes[j].c;
                    if (!(Moves(a) || Moves(b)) || a.gameObject == b.gameObject || !boxes[i].b.Value.Intersects(boxes[j].b.Value))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) Enter(a, b);
                }
            touching = now;
        }
        static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                World.Send(a.gameObject, "OnTriggerEnter", b);
                World.Send(b.gameObject, "OnTriggerEnter", a);
            }
            else if (a.attachedRigidbody is Rigidbody ra && !ra.isKinematic || b.attachedRigidbody is Rigidbody rb && !rb.isKinematic)
            {
                World.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                World.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
            }
        }

        /// <summary>
        /// The default mask of -1 includes the Ignore Raycast layer, which Unity's default,
        /// Physics.DefaultRaycastLayers, leaves out. Every collider is hit as its world box, not
        /// its true shape.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hit = default;
            bool found = false;
            foreach (Collider c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !(c.Box() is Bounds b)) continue;
                float tMin = 0, tMax = maxDistance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(ray.direction[i]) < 1e-8f)
                    {
                        miss = ray.origin[i] < b.min[i] || ray.origin[i] > b.max[i];
                        continue;
                    }
                    float t1 = (b.min[i] - ray.origin[i]) / ray.direction[i], t2 = (b.max[i] - ray.origin[i]) / ray.direction[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tMin = Mathf.Max(tMin, t1);
                    tMax = Mathf.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || tMin <= 0 || (found && tMin >= hit.distance)) continue;
                hit = new RaycastHit { point = ray.origin + ray.direction * tMin, distance = tMin, collider = c };
                found = true;
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity, -1);
        /// <summary>
        /// Unlike Unity, the orientation is ignored. The query box is always axis-aligned and is
        /// tested against each collider's world box.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Bounds box = new Bounds(center, halfExtents * 2);
            return All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Box() is Bounds b && b.Intersects(box)).ToArray();
        }
    }
}
