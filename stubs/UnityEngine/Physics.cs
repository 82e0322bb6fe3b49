// Stand-in of the Unity engine, not Unity's code: box colliders and ray casts against them.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 p_origin, Vector3 p_direction)
        {
            origin = p_origin;
            // A zero direction gives NaN parts here because it is divided by a zero length, while
            // Unity's Ray normalizes it to a zero vector.
            direction = p_direction * (1 / p_direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // the nearest box on an active object of a layer in the mask, within the distance; a box holding the start is left out
        public static bool Raycast(Ray p_ray, out RaycastHit p_hit, float p_distance, int p_layerMask)
        {
            p_hit = new RaycastHit();
            bool found = false;
            foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
            {
                BoxCollider box = (BoxCollider)o;
                if ((p_layerMask & (1 << box.gameObject.layer)) == 0) { continue; }
                // in the box's own space the ray keeps its parameter
                Vector3 start = box.transform.InverseTransformPoint(p_ray.origin) - box.center;
                Vector3 dir = box.transform.InverseTransformPoint(p_ray.origin + p_ray.direction) - box.center - start;
                float enter = float.NegativeInfinity;
                float exit = p_distance;
                if (!Slab(start.x, dir.x, box.size.x, ref enter, ref exit) || !Slab(start.y, dir.y, box.size.y, ref enter, ref exit) ||
                    !Slab(start.z, dir.z, box.size.z, ref enter, ref exit) || enter < 0)
                {
                    continue;
                }
                if (!found || enter < p_hit.distance)
                {
                    found = true;
                    p_hit.point = p_ray.origin + p_ray.direction * enter;
                    p_hit.collider = box;
                    p_hit.distance = enter;
                }
            }
            return found;
        }

        static bool Slab(float p_start, float p_dir, float p_size, ref float p_enter, ref float p_exit)
        {
            float half = p_size / 2;
            if (p_dir == 0) { return p_start >= -half && p_start <= half; }
            float a = (-half - p_start) / p_dir;
            float b = (half - p_start) / p_dir;
            p_enter = Mathf.Max(p_enter, Mathf.Min(a, b));
            p_exit = Mathf.Min(p_exit, Mathf.Max(a, b));
            return p_enter <= p_exit;
        }
    }
}
