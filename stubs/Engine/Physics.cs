// Stand-in for the Unity engine's physics queries: Ray, RaycastHit and Physics.Raycast, a real hit test against the
// box and sphere colliders of active objects (nothing is simulated).
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = Vector3.Normalize(direction); }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        // The nearest enabled collider on an active object within distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in EngineHost.Scene().Where(g => g.active).SelectMany(g => g.comps.OfType<Collider>()))
            {
                if (!c.enabled || !c.Hit(ray, out float d) || d > distance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, distance = d };
                found = true;
            }
            return found;
        }
    }
}
