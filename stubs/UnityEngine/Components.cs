// Stand-in for the Unity engine: animator, light, camera, UI image, rig and gizmos, holding what src/ sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetTrigger(string name) => _parameters[name] = true;
        public bool GetBool(string name) => _parameters.GetValueOrDefault(name);
    }

    public class Light : Behaviour
    {
        public float intensity;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == "MainCamera")?.GetComponent<Camera>();

        // A point of an 800 x 600 pixel screen, z units ahead, through a 60 degree vertical field of view.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var scale = position.z * MathF.Tan(MathF.PI / 6) / 300;
            return transform.position + transform.rotation * new Vector3((position.x - 400) * scale, (position.y - 300) * scale, position.z);
        }
    }

    public struct Color
    {
        public static Color red => new Color();
    }

    // Drawing is the renderer's, which is not rebuilt: the lines go nowhere.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount;
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class Rig : Behaviour
    {
        public float weight;
    }
}
