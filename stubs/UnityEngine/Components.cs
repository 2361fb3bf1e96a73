// A plain stand-in for the Unity engine: colliders and the ray test, the navigation agent, animator, audio and
// UI values, only the members called.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        // Moves by speed × deltaTime in the horizontal plane.
        public void SimpleMove(Vector3 speed) => transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest enabled collider of a shown object that the ray meets, each a sphere of its radius around its
        // position; one that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            direction = direction * (1 / (float)Math.Sqrt(Vector3.Dot(direction, direction)));
            float nearest = float.MaxValue;
            foreach (var collider in Engine.Shown<Collider>().Where(c => c.enabled))
            {
                var toCentre = collider.transform.position - origin;
                float along = Vector3.Dot(toCentre, direction);
                float squaredRadius = collider.radius * collider.radius;
                float offRay = Vector3.Dot(toCentre, toCentre) - along * along;
                float distance = along - (float)Math.Sqrt(squaredRadius - offRay);
                if (Vector3.Dot(toCentre, toCentre) > squaredRadius && offRay <= squaredRadius && distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => flags[name] = value;
        public bool GetBool(string name) => flags.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }
}

namespace UnityEngine.AI
{
    // Walks straight toward its destination in the horizontal plane and stops at its stoppingDistance.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        private Vector3? destination;

        public void SetDestination(Vector3 target) => destination = target;

        internal void Walk()
        {
            if (destination is Vector3 target)
            {
                var way = new Vector3(target.x - transform.position.x, 0, target.z - transform.position.z);
                float length = (float)Math.Sqrt(Vector3.Dot(way, way));
                if (length > stoppingDistance)
                {
                    transform.position += way * (Math.Min(speed * Time.deltaTime, length - stoppingDistance) / length);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
