// Stand-in of the Unity engine: rigid bodies of mass 1, sphere colliders, collisions and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Bodies here never fall, unlike in Unity, where a Rigidbody uses Physics.gravity by default.
    /// Mass is fixed at 1, so a force adds force times the step to velocity.
    /// </summary>
    public class Rigidbody : Component
    {
        internal Vector3 velocity, force;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force) => this.force = this.force + force;

        /// <summary>
        /// Moves the body at once, whereas Unity carries out MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;

        public void MoveRotation(Quaternion rot) => rotation = rot;
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();

        /// <summary>
        /// The nearest sphere that the ray enters; a sphere holding the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 ray = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (SphereCollider sphere in Object.FindObjectsOfType<SphereCollider>())
            {
                Vector3 offset = origin - sphere.transform.position;
                float outside = Vector3.Dot(offset, offset) - sphere.radius * sphere.radius;
                float along = Vector3.Dot(offset, ray);
                float discriminant = along * along - outside;
                if (outside <= 0 || discriminant < 0)
                {
                    continue;
                }
                float distance = -along - (float)Math.Sqrt(discriminant);
                if (distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Forces become velocity and velocity position; a body overlapping a collider that has no
        /// Rigidbody is pushed out of it and loses its inward velocity; each new overlap with a
        /// Rigidbody on one side calls OnCollisionEnter on both objects.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity = body.velocity + body.force * deltaTime;
                body.force = Vector3.zero;
                body.position = body.position + body.velocity * deltaTime;
            }
            SphereCollider[] spheres = Object.FindObjectsOfType<SphereCollider>();
            var touching = new HashSet<(SphereCollider, SphereCollider)>();
            var entered = new List<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Length; i++)
            {
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                    Vector3 gap = b.transform.position - a.transform.position;
                    float reach = a.radius + b.radius;
                    if ((bodyA == null && bodyB == null) || gap.magnitude > reach + 1e-3f)
                    {
                        continue;
                    }
                    // Two overlapping bodies that both have a Rigidbody are left overlapping here,
                    // unlike in Unity, which pushes them apart.
                    if ((bodyA == null || bodyB == null) && gap.magnitude < reach)
                    {
                        Rigidbody body = bodyA ?? bodyB;
                        Vector3 centre = (bodyA == null ? a : b).transform.position;
                        Vector3 outward = (body.position - centre).normalized;
                        body.position = centre + outward * reach;
                        float inward = Vector3.Dot(body.velocity, outward);
                        if (inward < 0)
                        {
                            body.velocity = body.velocity - outward * inward;
                        }
                    }
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            contacts.Clear();
            contacts.UnionWith(touching);
            foreach ((SphereCollider a, SphereCollider b) in entered)
            {
                Collide(a.gameObject, b.gameObject);
                Collide(b.gameObject, a.gameObject);
            }
        }

        static void Collide(GameObject gameObject, GameObject other)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.destroyed)
                {
                    Engine.Call(behaviour, "OnCollisionEnter", new Collision { gameObject = other });
                }
            }
        }
    }
}
