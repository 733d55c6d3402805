// Stand-in for the UnityEngine engine, which is not to be had here: objects with components, plain transforms
// (no hierarchy maths), and ray casts against a ground plane at y = 0 and a sphere around each vehicle.
using SDG.Unturned;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        /// <summary>
        /// For a zero vector this stub divides by zero and returns NaN components, whereas Unity
        /// returns the zero vector.
        /// </summary>
        public Vector3 normalized => this * (1 / magnitude);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        /// <summary>
        /// The angles are stored exactly as given, whereas Unity's eulerAngles reads back
        /// normalised to 0–360.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject() { transform = (Transform)AddComponent(typeof(Transform)); }

        public Transform transform { get; }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        /// <summary>
        /// Setting parent here leaves position unchanged, whereas Unity derives the world position
        /// from the parent chain.
        /// </summary>
        public Transform parent;
        public Vector3 position, localPosition, forward = new Vector3(0, 0, 1);
        public Quaternion rotation;

        public T GetComponentInParent<T>()
        {
            var own = GetComponent<T>();
            return own != null || parent == null ? own : parent.GetComponentInParent<T>();
        }
    }

    public static class Physics
    {
        public const float VehicleRadius = 3f;
        public static readonly Transform Ground = new GameObject().transform;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            var hits = RaycastAll(new Ray(origin, direction), maxDistance, ~0);
            hit = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var vehicle in VehicleManager.vehicles)
            {
                var toCentre = vehicle.transform.position - ray.origin;
                var along = Vector3.Dot(toCentre, ray.direction);
                var halfChord = VehicleRadius * VehicleRadius - (Vector3.Dot(toCentre, toCentre) - along * along);
                if (halfChord >= 0)
                    hits.Add(new RaycastHit { transform = vehicle.transform, distance = along - (float)Math.Sqrt(halfChord) });
            }

            if ((layerMask & ~RayMasks.VEHICLE) != 0 && ray.direction.y < 0)
                hits.Add(new RaycastHit { transform = Ground, distance = -ray.origin.y / ray.direction.y });

            return hits.Where(h => h.distance >= 0 && h.distance <= maxDistance).ToArray();
        }
    }
}
