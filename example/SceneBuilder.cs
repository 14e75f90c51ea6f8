using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyTPS.Example
{
    // Unity's part of a scene file: objects with their components and the references between them.
    // Roots are built inactive and woken together by Activate, as a loaded scene is.
    public static class SceneBuilder
    {
        static readonly List<GameObject> pending = new List<GameObject>();
        public static readonly AudioMixer mixer = new AudioMixer();

        public static GameObject Obj(string name, Transform parent = null, bool ui = false)
        {
            var g = new GameObject(name);
            if (parent == null) { g.SetActive(false); pending.Add(g); }
            else g.transform.SetParent(parent, false);
            if (ui) g.AddComponent<RectTransform>();
            return g;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return (T)Add(typeof(T), name, parent);
        }

        public static Component Add(Type type, string name, Transform parent = null)
        {
            bool ui = typeof(UIBehaviour).IsAssignableFrom(type) || type == typeof(RectTransform) || (parent is RectTransform);
            GameObject g = Obj(name, parent, ui);
            return type == typeof(Transform) || type == typeof(RectTransform) ? g.transform : g.AddComponent(type);
        }

        // Wakes the roots built since the last call, in the order they were made.
        public static void Activate()
        {
            GameObject[] roots = pending.ToArray();
            pending.Clear();
            foreach (GameObject g in roots) if (g != null && g.transform.parent == null) g.SetActive(true);
        }

        // Fills every empty reference of a component as the scene would: a game script already in the
        // scene is referenced, anything else gets its own child object or asset. Lists stay as set.
        public static T Wire<T>(T c, int depth = 1) where T : Component
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v != null && !(v is UnityEngine.Object o && o == null)) continue;
                object made = Make(f.FieldType, f.Name, c.transform, depth);
                if (made != null) f.SetValue(c, made);
            }
            return c;
        }

        public static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        public static object Make(Type t, string name, Transform parent, int depth)
        {
            if (t == typeof(GameObject)) return Obj(name, parent, parent is RectTransform);
            if (t == typeof(Transform) || t == typeof(RectTransform)) return Add(t, name, parent);
            if (t == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (t == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(4, 4);
            if (t == typeof(Mesh)) return new Mesh();
            if (t == typeof(AudioMixer)) return mixer;
            if (t == typeof(AudioMixerGroup)) return mixer.AddGroup(name);
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : ScriptableObject.CreateInstance(t);
            if (t == typeof(Collider)) t = typeof(BoxCollider);
            if (t == typeof(Renderer)) t = typeof(MeshRenderer);
            if (t == typeof(Graphic) || t == typeof(MaskableGraphic)) t = typeof(Image);
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
            bool game = typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(GameObject).Assembly;
            if (game)
            {
                UnityEngine.Object found = FindBuilt(t);
                if (found != null) return found;
                if (depth <= 0) return null;
            }
            Component c = Add(t, name, parent);
            if (game) Wire(c, depth - 1);
            return c;
        }

        // Finds a component among the built objects, active or not yet woken.
        public static UnityEngine.Object FindBuilt(Type t)
        {
            foreach (GameObject root in pending)
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                    if (t.IsInstanceOfType(c)) return c;
            return UnityEngine.Object.FindObjectOfType(t);
        }

        public static T[] Many<T>(int count, string name, Transform parent) where T : UnityEngine.Object
        {
            var a = new T[count];
            for (int i = 0; i < count; i++) a[i] = (T)Make(typeof(T), name + i, parent, 0);
            return a;
        }

        // A prefab asset: kept out of the scene under an inactive holder, so no search finds it and
        // Instantiate gives an active copy, as instantiating a prefab does.
        static GameObject prefabs;
        public static GameObject Prefab(string name)
        {
            if (prefabs == null) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
            var g = new GameObject(name);
            g.transform.SetParent(prefabs.transform, false);
            return g;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, float value, bool whole = false)
        {
            Slider s = Add<Slider>(name, parent);
            s.minValue = min; s.maxValue = max; s.wholeNumbers = whole; s.value = value;
            return s;
        }

        // A button with its persistent onClick listener and a label child.
        public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick = null)
        {
            Button b = Add<Button>(name, parent);
            b.gameObject.AddComponent<Image>();
            Text(name + " Text", b.transform, name);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static GameObject Inactive(GameObject g) { g.SetActive(false); return g; }

        // The audio manager both scenes hold: its clips, and its sources wired; the menu music,
        // typing and siren sources hold their clips and play when the code starts them.
        public static AudioManager Audio()
        {
            AudioManager a = Add<AudioManager>("AudioManager");
            a.policeRadio = Many<AudioClip>(3, "Police Radio ", a.transform);
            a.musicClips = Many<AudioClip>(3, "Music ", a.transform);
            a.clicks = Many<AudioClip>(2, "Click ", a.transform);
            Wire(a);
            a.menuMus.clip = a.menu;
            a.text.clip = AudioClip.Create("Typing", 44100, 1, 44100, false);
            a.policeSiren.clip = AudioClip.Create("Siren", 44100, 1, 44100, false);
            a.menuMus.playOnAwake = a.text.playOnAwake = a.policeSiren.playOnAwake = false;
            return a;
        }

        // The settings controls both scenes' panels hold, in the mixer's and the code's ranges; each
        // scene wires its own callbacks.
        public static (Dropdown graph, Slider sens, Slider humTraf, Slider music, Slider sfx) SettingsControls(Transform parent)
        {
            Dropdown graph = Add<Dropdown>("Graphics", parent);
            graph.AddOptions(new List<string> { "Low", "Medium", "High", "Ultra" });
            return (graph, Slider("Sensitivity", parent, 0.005f, 0.05f, 0.023f), Slider("People", parent, 0, 40, 20, true),
                Slider("Music", parent, -80, 0, -5), Slider("SFX", parent, -80, 0, -5));
        }

        // The weapons asset: every weapon id the shops, the HUD slots and the pickups name, each with
        // a model prefab carrying its WeaponHook (a scope weapon keeps its scope as child 0).
        public static ResourcesManager Resources()
        {
            var rm = ScriptableObject.CreateInstance<ResourcesManager>();
            rm.name = "Resources";
            //          id  name        type                 mag  max  rate   shots spread range damage rand  gren   scope
            rm.all_weapons = new[]
            {
                MakeWeapon(0,  "Fist",     WeaponType.melee,    0,   0,   0.5f,  1, 0f,  1.5f, 10,  5,  false, false),
                MakeWeapon(1,  "Pistol",   WeaponType.pistol,   12,  48,  0.3f,  1, 5f,  60,   20,  5,  false, false),
                MakeWeapon(2,  "Revolver", WeaponType.pistol,   6,   36,  0.6f,  1, 3f,  80,   40,  10, false, false),
                MakeWeapon(3,  "Uzi",      WeaponType.rifle,    30,  120, 0.08f, 1, 10f, 50,   12,  4,  false, false),
                MakeWeapon(4,  "Scorpion", WeaponType.rifle,    20,  100, 0.07f, 1, 9f,  50,   14,  4,  false, false),
                MakeWeapon(5,  "Shotgun",  WeaponType.rifle,    6,   30,  0.9f,  8, 25f, 25,   12,  4,  false, false),
                MakeWeapon(6,  "APC9",     WeaponType.rifle,    30,  120, 0.09f, 1, 7f,  60,   16,  4,  false, false),
                MakeWeapon(10, "M16",      WeaponType.rifle,    30,  120, 0.1f,  1, 5f,  100,  24,  6,  false, false),
                MakeWeapon(11, "AK47",     WeaponType.rifle,    30,  120, 0.1f,  1, 6f,  100,  28,  6,  false, false),
                MakeWeapon(15, "Sniper",   WeaponType.rifle,    5,   25,  1.2f,  1, 0f,  300,  100, 10, false, true),
                MakeWeapon(17, "Grenade",  WeaponType.pistol,   1,   10,  1f,    1, 0f,  30,   100, 20, true,  false),
                MakeWeapon(18, "RPG",      WeaponType.rocket,   1,   5,   1.5f,  1, 0f,  200,  150, 30, false, false),
                MakeWeapon(19, "Flame",    WeaponType.flame,    100, 600, 0.05f, 1, 0f,  8,    5,   2,  false, false),
                MakeWeapon(20, "Minigun",  WeaponType.minigun,  100, 1000,0.05f, 1, 8f,  80,   10,  3,  false, false),
            };
            rm.all_items = new Item[0];
            return rm;
        }

        static Weapon MakeWeapon(int id, string name, WeaponType type, int mag, int max, float rate, int shots, float spread, float range, float damage, float rand, bool gren, bool scope)
        {
            var w = ScriptableObject.CreateInstance<Weapon>();
            w.name = name; w.id = id; w.weaponType = type; w.magazineAmmo = mag; w.maxAmmo = max; w.fireRate = rate;
            w.bulletAmount = shots; w.spread = spread; w.range = range; w.damage = damage; w.randomDamage = rand;
            w.useGren = gren; w.scope = scope;
            w.audio.shoot = AudioClip.Create(name + " Shot", 22050, 1, 44100, false);
            w.audio.reload = AudioClip.Create(name + " Reload", 44100, 1, 44100, false);
            GameObject model = Prefab(name + " Model");
            if (scope) new GameObject("Scope").transform.SetParent(model.transform, false);
            if (scope) new GameObject("Lens").transform.SetParent(model.transform.GetChild(0), false);
            GameObject muzzle = new GameObject("Muzzle");
            muzzle.transform.SetParent(model.transform, false);
            muzzle.AddComponent<ParticleSystem>();
            if (type == WeaponType.flame) muzzle.AddComponent<FlameDamage>();
            model.AddComponent<AudioSource>();
            model.AddComponent<WeaponHook>();
            w.modelPrefab = model;
            return w;
        }
    }
}
