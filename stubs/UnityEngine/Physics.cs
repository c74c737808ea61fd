// Stand-in of the Unity engine (UnityEngine): bodies, box colliders, their trigger and collision
// messages, and rays from a camera that looks straight down.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Mass 1, no gravity, no drag. A kinematic body does not move and has zero velocity.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        bool kinematic;
        public RigidbodyConstraints constraints;
        internal Vector3 force;

        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value)
                    velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// Turned by the transform's Y angle: forward at 90 degrees is +X.
        /// </summary>
        public void AddRelativeForce(Vector3 f)
        {
            double yaw = transform.eulerAngles.y * Math.PI / 180;
            float cos = (float)Math.Cos(yaw), sin = (float)Math.Sin(yaw);
            force += new Vector3(f.x * cos + f.z * sin, f.y, f.z * cos - f.x * sin);
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        internal bool Dynamic => attachedRigidbody != null && !attachedRigidbody.isKinematic;
    }

    /// <summary>
    /// A box of the given size in world axes around the object's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 d = transform.position - other.transform.position, reach = (size + other.size) * 0.5f;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }
    }

    public class Collision
    {
        public readonly Transform transform;

        internal Collision(Collider other)
        {
            transform = other.transform;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    /// <summary>
    /// Looks straight down: a screen point (x, y) is the world point (x, z) offset by the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector3 point)
        {
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + point.x, p.y, p.z + point.y), new Vector3(0, -1, 0));
        }
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider a, BoxCollider b)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// Rays here go straight down, as the camera's do: the hit is the highest box of the mask
        /// under the ray's start.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, LayerMask mask)
        {
            hit = default;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 p = box.transform.position, half = box.size * 0.5f;
                float distance = ray.origin.y - (p.y + half.y);
                if ((mask.value & 1 << box.gameObject.layer) != 0 && Math.Abs(ray.origin.x - p.x) < half.x
                    && Math.Abs(ray.origin.z - p.z) < half.z && distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hit = new RaycastHit { transform = box.transform, point = new Vector3(ray.origin.x, p.y + half.y, ray.origin.z) };
                }
            }
            return hit.transform != null;
        }

        /// <summary>
        /// Moves the bodies, then tells both boxes of each pair that starts to overlap: a trigger
        /// among them gives OnTriggerEnter (and OnTriggerExit when they part), else a moving body
        /// gives OnCollisionEnter. A pair needs a body; nothing bounces.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += body.force * Time.deltaTime;
                    body.transform.position += body.velocity * Time.deltaTime;
                }
                body.force = Vector3.zero;
            }
            BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
            bool[] bodied = boxes.Select(b => b.attachedRigidbody != null).ToArray();
            var now = new HashSet<(BoxCollider a, BoxCollider b)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if ((bodied[i] || bodied[j]) && boxes[i].Overlaps(boxes[j]))
                        now.Add((boxes[i], boxes[j]));
            foreach (var (a, b) in now.Except(contacts).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else if (a.Dynamic || b.Dynamic)
                {
                    Tell(a, "OnCollisionEnter", new Collision(b));
                    Tell(b, "OnCollisionEnter", new Collision(a));
                }
            }
            foreach (var (a, b) in contacts.Except(now).Where(p => p.a.isTrigger || p.b.isTrigger).ToList())
            {
                Tell(a, "OnTriggerExit", b);
                Tell(b, "OnTriggerExit", a);
            }
            contacts = now;
            DropInactive();
        }

        internal static void DropInactive() =>
            contacts.RemoveWhere(p => !p.a.gameObject.activeInHierarchy || !p.b.gameObject.activeInHierarchy);

        static void Tell(Collider to, string message, object about)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                b.Send(message, about);
        }
    }
}
