// Stand-in for Unity's physics: bodies, colliders, the camera's rays and raycasts. No simulation: nothing moves by
// itself, and the host stands in for the physics engine's outcomes (it delivers OnCollisionEnter and sets velocities).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None }

    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        // VelocityChange, the one mode offered, adds to the velocity of a body that is not kinematic
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic)
            {
                velocity += force;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public class Camera : Component
    {
        // A fixed screen size and vertical field of view stand in for the game window
        public const float screenWidth = 1920f;
        public const float screenHeight = 1080f;
        public const float fieldOfView = 60f;

        // The live Camera on the object tagged MainCamera
        public static Camera main => GameObject.all.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // A ray from the camera through a screen point, the origin at the bottom left
        public Ray ScreenPointToRay(Vector3 position)
        {
            float perPixel = (float)Math.Tan(fieldOfView / 2 * Mathf.Deg2Rad) / (screenHeight / 2);
            Vector3 direction = new Vector3((position.x - screenWidth / 2) * perPixel, (position.y - screenHeight / 2) * perPixel, 1f);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        // Each live, enabled collider on an active object whose layer is in the mask is taken as the plane through
        // its position facing its up (no meshes); the nearest hit in front of the ray counts
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool hit = false;
            foreach (Collider collider in GameObject.all.Where(g => g.activeSelf && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components).OfType<Collider>())
            {
                Vector3 normal = collider.transform.rotation * Vector3.up;
                float facing = Dot(ray.direction, normal);
                float distance = Dot(collider.transform.position - ray.origin, normal) / facing;
                if (collider.enabled && facing != 0f && distance > 0f && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                    hit = true;
                }
            }
            return hit;
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the host adds the project's own
        internal static Dictionary<string, int> names = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            return names.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }
}
