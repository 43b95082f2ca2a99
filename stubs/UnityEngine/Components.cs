// Stand-in for the Unity engine: renderers, animators, audio sources, cameras and layers. Nothing
// is drawn or heard; each keeps the state the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingOrder;
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    /// <summary>Has no clips; its one state lasts 1 s, as an empty state does.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = 1f };
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>Orthographic, looking down the z axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Host.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var aspect = (float)Screen.width / Screen.height;
            var center = transform.position;
            return new Vector3(
                center.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                center.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                center.z + position.z);
        }
    }

    public struct LayerMask
    {
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }
}
