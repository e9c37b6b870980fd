// Stand-in for the Unity engine, written for this project: the fixed screen, the mouse, an orthographic
// camera's rays, box colliders and the raycast that finds them.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// True for button 0 in the frame after the host's Engine.Click.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.Clicked;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    /// <summary>
    /// Always orthographic; the view is placed by the camera's transform.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public Ray ScreenPointToRay(Vector3 position) => new Ray(OnViewPlane(position), transform.forward);

        public Vector3 ScreenToWorldPoint(Vector3 position) => OnViewPlane(position) + transform.forward * position.z;

        private Vector3 OnViewPlane(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            return transform.position
                + transform.right * ((position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect)
                + transform.up * ((position.y / Screen.height - 0.5f) * 2 * orthographicSize);
        }
    }

    public abstract class Collider : Component
    {
        internal abstract bool Hit(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Slab test in the box's local space; a ray starting inside the box does not hit it.
        /// </summary>
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i), d = Axis(direction, i);
                float low = Axis(center, i) - Axis(size, i) / 2, high = Axis(center, i) + Axis(size, i) / 2;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < low || o > high)
                        far = float.NegativeInfinity;
                    continue;
                }
                near = Math.Max(near, Math.Min((low - o) / d, (high - o) / d));
                far = Math.Min(far, Math.Max((low - o) / d, (high - o) / d));
            }
            distance = near;
            return near <= far && near >= 0;
        }

        private static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest hit among the colliders on objects active in the hierarchy.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Component c in Engine.components)
            {
                if (c is Collider collider && collider.gameObject.activeInHierarchy && collider.Hit(ray, out float distance) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * distance, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
