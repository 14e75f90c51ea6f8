// Stand-in for Unity's rendering, particle and animation modules: renderers, meshes, materials, shaders,
// textures, sprites, cameras (plain perspective math), lights, flares, RenderSettings, ParticleSystem and Animator.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightShadowResolution { FromQualitySettings = -1, Low, Medium, High, VeryHigh }
}

namespace UnityEngine
{
    // One stable hash for Animator.StringToHash and Shader.PropertyToID: the same name gives the same id.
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

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        // Always true here, unless the host says otherwise.
        public bool isVisible { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }

        // As in Unity, reading material gives this renderer its own copy of the shared one, once.
        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m != null && m.owner != GetInstanceID())
            {
                m = new Material(m) { name = m.name + " (Instance)" };
                m.owner = GetInstanceID();
                m_Materials[i] = m;
            }
            return m;
        }
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; if (value != null) value.owner = GetInstanceID(); }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return sharedMaterials; }
            set { sharedMaterials = value; foreach (Material m in m_Materials) if (m != null) m.owner = GetInstanceID(); }
        }

        internal virtual Mesh BoundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f == null ? null : f.sharedMesh; } }
        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh;
                if (mesh == null || mesh.vertexCount == 0) return new Bounds(transform.position, transform.lossyScale);
                Bounds lb = mesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        internal override Mesh BoundsMesh { get { return sharedMesh; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, points.Length); Array.Copy(points, positions, n); return n; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        public Mesh() { name = ""; }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return verts.Length; } }
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        public void SetTriangles(int[] t, int submesh) { triangles = t; }
        public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }
        // Area-weighted face normals summed per vertex (clockwise faces are front, as in Unity).
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = verts[tris[i]], f = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a);
                n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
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
        public static int PropertyToID(string name) { return NameHash.Of(name); }
        public int renderQueue { get; set; } = 2000;
    }

    public class Material : Object
    {
        internal int owner;
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        HashSet<string> keywords = new HashSet<string>();
        int queue = -1;

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; queue = source.queue;
            floats = new Dictionary<int, float>(source.floats);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader { get; set; }
        public int renderQueue { get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; } set { queue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public string[] shaderKeywords { get { return keywords.ToArray(); } set { keywords = new HashSet<string>(value); } }

        static int Id(string name) { return NameHash.Of(name); }
        public bool HasProperty(string name) { return HasProperty(Id(name)); }
        public bool HasProperty(int id) { return floats.ContainsKey(id) || vectors.ContainsKey(id) || textures.ContainsKey(id) || id == Id("_Color") || id == Id("_MainTex"); }
        public void SetFloat(string name, float value) { floats[Id(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(Id(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { vectors[Id(name)] = value; }
        public void SetVector(int id, Vector4 value) { vectors[id] = value; }
        public Vector4 GetVector(string name) { return GetVector(Id(name)); }
        public Vector4 GetVector(int id) { return vectors.TryGetValue(id, out Vector4 v) ? v : Vector4.zero; }
        public void SetColor(string name, Color value) { vectors[Id(name)] = value; }
        public void SetColor(int id, Color value) { vectors[id] = value; }
        public Color GetColor(string name) { return GetColor(Id(name)); }
        public Color GetColor(int id) { return vectors.TryGetValue(id, out Vector4 v) ? (Color)v : id == Id("_Color") ? Color.white : new Color(0, 0, 0, 0); }
        public void SetTexture(string name, Texture value) { textures[Id(name)] = value; }
        public void SetTexture(int id, Texture value) { textures[id] = value; }
        public Texture GetTexture(string name) { return GetTexture(Id(name)); }
        public Texture GetTexture(int id) { return textures.TryGetValue(id, out Texture t) ? t : null; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; name = ""; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture == null ? "" : texture.name };
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float? aspectSet;
        public float aspect { get { return aspectSet ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); } set { aspectSet = value; } }
        public void ResetAspect() { aspectSet = null; }

        // The enabled camera on an active object tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

        // Half the view height at a distance z in front of the camera.
        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var l = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // Nothing is drawn; the scripts' OnRenderObject run as after a real render.
        public void Render()
        {
            foreach (MonoBehaviour m in FindObjectsOfType<MonoBehaviour>()) if (m.enabled) Engine.Call(m, "OnRenderObject", null);
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public LightShadowResolution shadowResolution { get; set; } = LightShadowResolution.FromQualitySettings;
        public int cullingMask { get; set; } = -1;
    }

    public class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float fadeSpeed { get; set; } = 3f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static Light sun { get; set; }
        public static float reflectionIntensity { get; set; } = 1f;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public struct ParticleCollisionEvent
    {
        public ParticleCollisionEvent(Vector3 intersection, Vector3 normal, Vector3 velocity, Component colliderComponent)
        {
            this.intersection = intersection; this.normal = normal; this.velocity = velocity; this.colliderComponent = colliderComponent;
        }
        public Vector3 intersection { get; }
        public Vector3 normal { get; }
        public Vector3 velocity { get; }
        public Component colliderComponent { get; }
    }

    public static class ParticlePhysicsExtensions
    {
        // The events the host queued on the system (collisionEvents) that hit the given object.
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(ps.collisionEvents.Where(e => e.colliderComponent != null && e.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
            public Color color { get { return colorMax; } set { colorMin = colorMax = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
        }

        float m_Duration = 5f, m_SimulationSpeed = 1f;
        bool m_Loop = true, m_PlayOnAwake = true, m_EmissionEnabled = true;
        MinMaxGradient m_StartColor = Color.white;
        MinMaxCurve m_StartSize = 1f, m_StartSpeed = 5f, m_StartLifetime = 5f, m_Rate = 10f;
        int m_MaxParticles = 1000;

        // Collision events the host queues for GetCollisionEvents.
        public List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();

        // Play state of this very instance: an Instantiate copy starts afresh.
        class Run { public bool playing, paused, touched; public float time, age; public int burst, seenFrame = int.MinValue; }
        Run run;
        int runOwner;
        Run R { get { if (runOwner != GetInstanceID()) { run = new Run(); runOwner = GetInstanceID(); } return run; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool isPlaying { get { return R.playing; } }
        public bool isPaused { get { return R.paused; } }
        public bool isStopped { get { return !R.playing && !R.paused; } }
        public bool isEmitting { get { return R.playing && m_EmissionEnabled; } }
        public float time { get { return R.time; } set { R.time = value; } }
        public int particleCount
        {
            get
            {
                Run r = R;
                float alive = r.playing || r.paused ? (m_EmissionEnabled ? m_Rate.constant * Math.Min(r.age, m_StartLifetime.constant) : 0f) : 0f;
                return Math.Min(m_MaxParticles, (int)alive + r.burst);
            }
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren))
            {
                Run r = p.R;
                if (!r.paused) { r.time = 0f; r.age = 0f; }
                r.playing = true; r.paused = false; r.touched = true;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem p in Family(withChildren)) { Run r = p.R; r.playing = r.paused = false; r.burst = 0; r.touched = true; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren)) { Run r = p.R; if (r.playing) { r.playing = false; r.paused = true; } r.touched = true; }
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.R.burst = 0; p.R.age = 0f; } }
        public void Emit(int count) { R.burst = Math.Min(m_MaxParticles, R.burst + count); }
        public void Simulate(float t) { R.time += t; }

        internal override void EngineUpdate(float dt)
        {
            Run r = R;
            // First update after the object became active: playOnAwake starts it unless a script already played or stopped it.
            if (r.seenFrame < Engine.frameCount - 1 && !r.touched && m_PlayOnAwake) Play(false);
            r.seenFrame = Engine.frameCount;
            r.touched = false;
            if (!r.playing) return;
            float step = dt * m_SimulationSpeed;
            r.time += step; r.age += step;
            if (r.time >= m_Duration)
            {
                if (m_Loop) r.time = m_Duration > 0f ? r.time % m_Duration : 0f;
                else { r.playing = false; r.time = 0f; r.burst = 0; }
            }
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest, LastBone
    }

    public class RuntimeAnimatorController : Object { }

    public class Avatar : Object
    {
        public bool isHuman { get; set; } = true;
        public bool isValid { get { return true; } }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_FullPath, m_Tag;
        internal float m_Time, m_Length, m_Speed;
        internal bool m_Loop;
        public int shortNameHash { get { return m_Name; } }
        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_Time; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
        // The state name alone or with a layer prefix ("Base Layer.Idle").
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            if (h == m_Name || h == m_FullPath) return true;
            int dot = name.LastIndexOf('.');
            return dot >= 0 && Animator.StringToHash(name.Substring(dot + 1)) == m_Name && m_Name != 0;
        }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    // No controller here: parameters are kept as set, and a state plays from Play/CrossFade with a time that grows.
    public class Animator : Behaviour
    {
        class StateDef { public float length = 1f; public int layer = -1, tag; public bool loop; }
        class Current { public int name, layer, stamp; public float start; }
        class Run
        {
            public float time;
            public int stamp;
            public readonly Dictionary<int, float> values = new Dictionary<int, float>();
            public readonly Dictionary<int, Current> states = new Dictionary<int, Current>();
            public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
            public readonly Dictionary<AvatarIKGoal, (Vector3 pos, float posWeight, Quaternion rot, float rotWeight)> ik = new Dictionary<AvatarIKGoal, (Vector3, float, Quaternion, float)>();
            public Vector3 lookAt;
            public float lookAtWeight;
        }

        Dictionary<int, StateDef> defs = new Dictionary<int, StateDef>();
        Run run;
        int runOwner;
        Run R { get { if (runOwner != GetInstanceID()) { run = new Run(); runOwner = GetInstanceID(); } return run; } }

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public bool isHuman { get { return avatar != null && avatar.isHuman; } }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }

        public static int StringToHash(string name) { return NameHash.Of(name); }

        // Stand-in: what a controller would say about a state (length in seconds, its layer, tag, looping).
        public void DefineState(string name, float length = 1f, int layer = -1, string tag = null, bool loop = false)
        {
            defs[StringToHash(name)] = new StateDef { length = length, layer = layer, tag = tag == null ? 0 : StringToHash(tag), loop = loop };
        }

        float Get(int id) { return R.values.TryGetValue(id, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { R.values[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { R.values[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = Get(id);
            R.values[id] = dampTime <= 0f ? value : Mathf.Lerp(cur, value, 1f - Mathf.Exp(-deltaTime / dampTime));
        }
        public float GetFloat(string name) { return Get(StringToHash(name)); }
        public float GetFloat(int id) { return Get(id); }
        public void SetInteger(string name, int value) { R.values[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { R.values[id] = value; }
        public int GetInteger(string name) { return (int)Get(StringToHash(name)); }
        public int GetInteger(int id) { return (int)Get(id); }
        public void SetBool(string name, bool value) { R.values[StringToHash(name)] = value ? 1f : 0f; }
        public void SetBool(int id, bool value) { R.values[id] = value ? 1f : 0f; }
        public bool GetBool(string name) { return Get(StringToHash(name)) != 0f; }
        public bool GetBool(int id) { return Get(id) != 0f; }
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        StateDef Def(int hash) { return defs.TryGetValue(hash, out StateDef d) ? d : null; }
        Current Cur(int layer)
        {
            Run r = R;
            r.states.TryGetValue(layer, out Current own);
            r.states.TryGetValue(-1, out Current any);
            if (own == null) return any;
            return any == null || own.stamp > any.stamp ? own : any;
        }

        // layer -1 plays on the layer the state was defined on, else on every layer; normalizedTime -inf keeps a state
        // already playing; a fixed offset (seconds) always restarts.
        void Begin(int hash, int layer, float normalizedTime, float? fixedOffset = null)
        {
            StateDef d = Def(hash);
            if (layer < 0 && d != null) layer = d.layer;
            Current c = Cur(Math.Max(layer, 0));
            bool keep = float.IsNegativeInfinity(normalizedTime) && fixedOffset == null;
            if (keep && c != null && c.name == hash && (layer < 0 || c.layer == layer)) return;
            float offset = fixedOffset ?? (keep ? 0f : normalizedTime * (d == null ? 1f : d.length));
            Run r = R;
            r.states[layer < 0 ? -1 : layer] = new Current { name = hash, layer = layer, start = r.time - offset, stamp = ++r.stamp };
        }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Begin(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Begin(stateNameHash, layer, normalizedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        { Begin(StringToHash(stateName), layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        { Begin(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        { Begin(StringToHash(stateName), layer, 0f, fixedTimeOffset); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        { Begin(stateHashName, layer, 0f, fixedTimeOffset); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Current c = Cur(layerIndex);
            StateDef d = c == null ? null : Def(c.name);
            float len = d == null ? 1f : d.length, start = c == null ? 0f : c.start;
            int name = c == null ? 0 : c.name;
            string layerName = layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;
            return new AnimatorStateInfo
            {
                m_Name = name,
                m_FullPath = c == null ? 0 : NameHash.Of(layerName + "." + name),
                m_Tag = d == null ? 0 : d.tag,
                m_Length = len, m_Speed = 1f, m_Loop = d != null && d.loop,
                m_Time = len > 0f ? (R.time - start) / len : 0f
            };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        public float GetLayerWeight(int layerIndex) { return R.layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { R.layerWeights[layerIndex] = weight; }

        public void SetLookAtPosition(Vector3 lookAtPosition) { R.lookAt = lookAtPosition; }
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { R.lookAtWeight = weight; }
        (Vector3 pos, float posWeight, Quaternion rot, float rotWeight) Ik(AvatarIKGoal g) { return R.ik.TryGetValue(g, out var v) ? v : (Vector3.zero, 0f, Quaternion.identity, 0f); }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { var v = Ik(goal); v.pos = goalPosition; R.ik[goal] = v; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { var v = Ik(goal); v.posWeight = value; R.ik[goal] = v; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { var v = Ik(goal); v.rot = goalRotation; R.ik[goal] = v; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { var v = Ik(goal); v.rotWeight = value; R.ik[goal] = v; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return Ik(goal).pos; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return Ik(goal).posWeight; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { return Ik(goal).rot; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { return Ik(goal).rotWeight; }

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
                if (!bone.StartsWith("Upper") && n.IndexOf("Upper" + bone, StringComparison.OrdinalIgnoreCase) >= 0) rank += 3;
                if (rank < bestRank) { best = t; bestRank = rank; }
            }
            return best;
        }

        public void Rebind() { run = new Run(); runOwner = GetInstanceID(); }
        public void Update(float deltaTime) { R.time += deltaTime * speed; }

        internal override void EngineUpdate(float dt) { if (enabled) R.time += dt * speed; }
    }
}
