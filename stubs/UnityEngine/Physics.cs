// Stand-in for the Unity engine: box colliders, rigid bodies, layers and line casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // An axis-aligned box at transform.position + center; rotation and scale are not applied.
    public class Collider : Component
    {
        /// <summary>
        /// Unity's base Collider has no center or size; this one acts as a BoxCollider.
        /// </summary>
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;

        internal bool Overlaps(Collider other)
        {
            for (var axis = 0; axis < 3; axis++)
                if (min[axis] >= other.max[axis] || other.min[axis] >= max[axis])
                    return false;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "Ground" ? 8 : -1;
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Sum(l => 1 << l);
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return Engine.Active<Collider>().Any(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0 && Meets(start, end, c));
        }

        private static bool Meets(Vector3 start, Vector3 end, Collider box)
        {
            float enter = 0, exit = 1;
            for (var axis = 0; axis < 3; axis++)
            {
                var step = end[axis] - start[axis];
                if (step == 0)
                {
                    if (start[axis] < box.min[axis] || start[axis] > box.max[axis])
                        return false;
                    continue;
                }
                var toMin = (box.min[axis] - start[axis]) / step;
                var toMax = (box.max[axis] - start[axis]) / step;
                enter = Math.Max(enter, Math.Min(toMin, toMax));
                exit = Math.Min(exit, Math.Max(toMin, toMax));
            }
            return enter <= exit;
        }

        // Gravity and velocity move each body; a solid box pushes it out along y; entering a trigger
        // sends OnTriggerEnter to both.
        internal static void Step()
        {
            var colliders = Engine.Active<Collider>().ToList();
            foreach (var body in Engine.Active<Rigidbody>().ToList())
            {
                // Gravity is fixed at 9.81 downward here, and Physics2D.gravity is not read, while
                // Unity's 3D bodies follow Physics.gravity.
                body.velocity.y -= 9.81f * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
                var box = body.GetComponent<Collider>();
                if (box == null)
                    continue;
                foreach (var solid in colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject && c.Overlaps(box)))
                {
                    var up = solid.max.y - box.min.y;
                    var down = box.max.y - solid.min.y;
                    body.transform.position.y += up < down ? up : -down;
                    body.velocity.y = 0;
                }
                foreach (var trigger in colliders.Where(c => c.isTrigger && c != box && c.Overlaps(box)).ToList())
                {
                    if (!_touching.Add((box, trigger)))
                        continue;
                    Engine.Send(trigger.gameObject, "OnTriggerEnter", box);
                    Engine.Send(body.gameObject, "OnTriggerEnter", trigger);
                }
                _touching.RemoveWhere(pair => pair.Item1 == box && !box.Overlaps(pair.Item2));
            }
        }
    }
}
