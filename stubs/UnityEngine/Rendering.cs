// Stand-in for Unity's rendering, particle and animation modules: renderers, meshes, materials, shaders,
// textures, sprites, cameras, lights, flares, ParticleSystem and Animator.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum LightShadowResolution { FromQualitySettings = -1 }
}

namespace UnityEngine
{
    // One stable hash for Animator.StringToHash and the material property ids: the same name gives the same id.
    internal static class NameHash
    {
        internal static int Of(string s)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in s ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }
    }

    // State kept per instance: Instantiate copies private fields by reference, so a copy sees that the state
    // belongs to another instance and starts afresh.
    internal static class PerInstance
    {
        internal static T Of<T>(Component c, ref T state, ref int owner) where T : class, new()
        {
            if (owner != c.GetInstanceID()) { state = new T(); owner = c.GetInstanceID(); }
            return state;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        // In view of an enabled camera. No mesh is read: a unit box scaled by the transform stands for the bounds.
        public bool isVisible
        {
            get
            {
                if (destroyed || !gameObject.activeInHierarchy) return false;
                float r = (Collider.AbsScale(transform) * 0.5f).magnitude;
                foreach (Camera c in Engine.Live<Camera>()) if (c.enabled && c.Sees(transform.position, r)) return true;
                return false;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared one, once.
        Material Own()
        {
            Material m = m_Materials[0];
            if (m != null && m.owner != GetInstanceID())
            {
                m = new Material(m) { name = m.name + " (Instance)" };
                m.owner = GetInstanceID();
                m_Materials[0] = m;
            }
            return m;
        }
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own() : null; }
            set { sharedMaterial = value; if (value != null) value.owner = GetInstanceID(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class MeshFilter : Component { }

    public class Mesh : Object
    {
        public Mesh() { name = ""; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        internal int owner;
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();

        public Material(Shader shader) { name = ""; }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            vectors = new Dictionary<int, Vector4>(source.vectors);
        }

        static int Id(string name) { return NameHash.Of(name); }
        public void SetFloat(string name, float value) { floats[Id(name)] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(Id(name), out float v) ? v : 0f; }
        public void SetVector(string name, Vector4 value) { vectors[Id(name)] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(Id(name), out Vector4 v) ? v : Vector4.zero; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { name = ""; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture == null ? "" : texture.name };
        }
    }

    public class Camera : Behaviour
    {
        public float[] layerCullDistances { get; set; } = new float[32];
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;

        // A sphere (center, radius) at least partly in front of the camera, within its vertical field of
        // view, the horizontal one the screen's aspect gives, and the far clip.
        internal bool Sees(Vector3 center, float radius)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (center - transform.position);
            float v = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), h = v * Screen.width / Screen.height;
            return p.z > -radius && p.z < farClipPlane + radius
                && Mathf.Abs(p.x) - p.z * h <= radius * (float)Math.Sqrt(1 + h * h)
                && Mathf.Abs(p.y) - p.z * v <= radius * (float)Math.Sqrt(1 + v * v);
        }

        // The enabled camera on an active object tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // Nothing is drawn; the scripts' OnRenderObject run as after a real render.
        public void Render()
        {
            foreach (MonoBehaviour m in FindObjectsOfType<MonoBehaviour>()) if (m.enabled) Engine.Call(m, "OnRenderObject", null);
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public LightShadowResolution shadowResolution { get; set; } = LightShadowResolution.FromQualitySettings;
    }

    public class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }

    // Only a type here: collisions reach the scripts as OnParticleCollision(GameObject) alone.
    public struct ParticleCollisionEvent { }

    // Plays or not; no particles are simulated. While playing, its spray is a cast along its forward as far as
    // particles fly at Unity's default start speed (5) for the default lifetime (5 s), and each physics step the
    // object first hit (no triggers) is sent to the system's own scripts in OnParticleCollision.
    public class ParticleSystem : Component
    {
        const float Reach = 5f * 5f;

        // Play state of this very instance: an Instantiate copy starts afresh.
        class Run { public bool playing, touched; public int seenFrame = int.MinValue; }
        Run run;
        int runOwner;
        Run R { get { return PerInstance.Of(this, ref run, ref runOwner); } }

        public bool isPlaying { get { return R.playing; } }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren)) { Run r = p.R; r.playing = true; r.touched = true; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren)) { Run r = p.R; r.playing = false; r.touched = true; }
        }

        internal override void EngineFixedUpdate(float dt)
        {
            if (!R.playing) return;
            MonoBehaviour[] own = GetComponents<MonoBehaviour>();
            if (own.Length == 0 || !Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, Reach, Physics.AllLayers, QueryTriggerInteraction.Ignore)) return;
            foreach (MonoBehaviour m in own) if (!m.destroyed) Engine.Call(m, "OnParticleCollision", hit.collider.gameObject);
        }

        internal override void EngineUpdate(float dt)
        {
            Run r = R;
            // First update after the object became active: playOnAwake starts it unless a script already played or stopped it.
            if (r.seenFrame < Engine.frameCount - 1 && !r.touched) Play(false);
            r.seenFrame = Engine.frameCount;
            r.touched = false;
        }
    }

    public enum HumanBodyBones { RightShoulder, RightHand }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Layer;
        internal bool m_HasState;
        internal float m_Time;
        public float normalizedTime { get { return m_Time; } }
        // The state name alone or with a layer prefix ("Base Layer.Idle").
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            if (h == m_Name || (m_HasState && h == NameHash.Of((m_Layer == 0 ? "Base Layer" : "Layer " + m_Layer) + "." + m_Name))) return true;
            int dot = name.LastIndexOf('.');
            return dot >= 0 && Animator.StringToHash(name.Substring(dot + 1)) == m_Name && m_Name != 0;
        }
    }

    // No controller here: parameters are kept as set, and a state plays from Play/CrossFade with a time that grows.
    public class Animator : Behaviour
    {
        class Current { public int name, layer, stamp; public float start; }
        class Run
        {
            public float time;
            public int stamp;
            public readonly Dictionary<int, float> values = new Dictionary<int, float>();
            public readonly Dictionary<int, Current> states = new Dictionary<int, Current>();
        }

        Run run;
        int runOwner;
        Run R { get { return PerInstance.Of(this, ref run, ref runOwner); } }

        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name) { return NameHash.Of(name); }

        float Get(int id) { return R.values.TryGetValue(id, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { R.values[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { R.values[id] = value; }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = Get(id);
            R.values[id] = dampTime <= 0f ? value : Mathf.Lerp(cur, value, 1f - Mathf.Exp(-deltaTime / dampTime));
        }
        public void SetInteger(int id, int value) { R.values[id] = value; }
        public void SetBool(string name, bool value) { R.values[StringToHash(name)] = value ? 1f : 0f; }
        public void SetBool(int id, bool value) { R.values[id] = value ? 1f : 0f; }
        public bool GetBool(string name) { return Get(StringToHash(name)) != 0f; }
        public bool GetBool(int id) { return Get(id) != 0f; }
        public void SetTrigger(int id) { SetBool(id, true); }

        Current Cur(int layer)
        {
            Run r = R;
            r.states.TryGetValue(layer, out Current own);
            r.states.TryGetValue(-1, out Current any);
            if (own == null) return any;
            return any == null || own.stamp > any.stamp ? own : any;
        }

        // layer -1 plays on every layer; normalizedTime -inf keeps a state already playing.
        void Begin(int hash, int layer, float normalizedTime)
        {
            Current c = Cur(Math.Max(layer, 0));
            bool keep = float.IsNegativeInfinity(normalizedTime);
            if (keep && c != null && c.name == hash && (layer < 0 || c.layer == layer)) return;
            float offset = keep ? 0f : normalizedTime;
            Run r = R;
            r.states[layer < 0 ? -1 : layer] = new Current { name = hash, layer = layer, start = r.time - offset, stamp = ++r.stamp };
        }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Begin(StringToHash(stateName), layer, normalizedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        { Begin(StringToHash(stateName), layer, normalizedTimeOffset); }

        // Every state lasts one second: normalizedTime is the seconds since it began.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Current c = Cur(layerIndex);
            return new AnimatorStateInfo
            {
                m_Name = c == null ? 0 : c.name,
                m_Layer = layerIndex, m_HasState = c != null,
                m_Time = R.time - (c == null ? 0f : c.start)
            };
        }

        // The descendant whose name is, ends with, or contains the bone's name ("mixamorig:RightHand").
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            string bone = humanBoneId.ToString();
            Transform best = null;
            int bestRank = int.MaxValue;
            var queue = new Queue<Transform>(transform.children);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                foreach (Transform c in t.children) queue.Enqueue(c);
                string n = t.name;
                if (n.IndexOf(bone, StringComparison.OrdinalIgnoreCase) < 0) continue;
                int rank = string.Equals(n, bone, StringComparison.OrdinalIgnoreCase) ? 0 : n.EndsWith(bone, StringComparison.OrdinalIgnoreCase) ? 1 : 2;
                if (rank < bestRank) { best = t; bestRank = rank; }
            }
            return best;
        }

        internal override void EngineUpdate(float dt) { if (enabled) R.time += dt; }
    }
}
