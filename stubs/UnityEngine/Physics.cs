// Stand-in for the Unity engine: the camera, rays and box colliders, renderers and 2D bodies that fall.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic only.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1280;
        public int pixelHeight = 720;

        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 at = transform.position;
            float half = orthographicSize;
            return new Vector3(at.x + (point.x / pixelWidth * 2 - 1) * half * pixelWidth / pixelHeight,
                at.y + (point.y / pixelHeight * 2 - 1) * half, at.z + point.z);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y)), new Vector3(0, 0, 1));
        }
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
        public BoxCollider collider;
    }

    /// <summary>
    /// A box of size 1 around its object, scaled by the object's scale.
    /// </summary>
    public class BoxCollider : Component
    {
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the nearest box on the ray in front of its origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float from = ray.origin[i], way = ray.direction[i];
                    float low = box.transform.position[i] - box.transform.localScale[i] / 2;
                    float high = low + box.transform.localScale[i];
                    if (way == 0)
                    {
                        near = from < low || from > high ? float.MaxValue : near;
                        continue;
                    }
                    float t1 = (low - from) / way, t2 = (high - from) / way;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hit.collider = box;
                }
            }
            return hit.collider != null;
        }
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public Material material = new Material();
    }

    /// <summary>
    /// Moves with its velocity and falls with gravity, 9.81 a second.
    /// </summary>
    public class Rigidbody2D : Component
    {
        private Vector2 velocity;

        /// <summary>
        /// The force acts for one physics step of 0.02 s on a mass of 1.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * 0.02f;
        }

        internal void Step(float deltaTime)
        {
            velocity.y -= 9.81f * deltaTime;
            transform.position += new Vector3(velocity.x, velocity.y) * deltaTime;
        }
    }
}
