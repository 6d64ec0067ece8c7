// Stand-in for the Unity engine and two of its packages: the parts that draw, sound or animate.
// There is no drawing, sound or animation here; each part keeps the state that the code sets and
// reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Light : Behaviour { }

    public class Canvas : Behaviour { }

    public class Projector : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field: reading it gives the assigned material itself, where Unity's material
        /// getter makes and returns a copy for this renderer.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones;
        public Mesh sharedMesh;
        public Bounds localBounds;
        readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }

        public float GetBlendShapeWeight(int index)
        {
            float value;
            return blendShapeWeights.TryGetValue(index, out value) ? value : 0f;
        }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];

        /// <summary>
        /// Does nothing here; the stub mesh has no normals.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // Only the shaders that the host has made known are found.
        public static Shader Find(string name)
        {
            return Host.shaders.Contains(name) ? new Shader { name = name } : null;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
                ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }

        public float GetFloat(int nameID)
        {
            float value;
            return floats.TryGetValue(nameID, out value) ? value : 0f;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly HashSet<string> triggers = new HashSet<string>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        /// <summary>
        /// A trigger stays in the set until it is removed from it, where Unity clears it once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public sealed class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing ever sets isPlaying back to false, where Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        // Sound is not played here.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.PostProcessing
{
    // Stand-in for the post-processing package's helper.
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) { Object.Destroy(obj); }
    }
}

namespace TMPro
{
    // Stand-in for TextMeshPro: SimpleSpawner imports the namespace and uses nothing in it.
    public class TextMeshProUGUI : UnityEngine.Behaviour { }
}
