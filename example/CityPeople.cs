using System.Linq;
using UnityEngine;

namespace MyTPS.Example
{
    // The city scene's people, north of the spawn (z >= 80): the zombies' pool and spawn zones, the
    // pedestrians and police officers, the pickups lying there and the drops people leave.
    public static partial class CityScene
    {
        public partial class Handles
        {
            public PoolerForAI zombiePool;
            public AIManager[] people;   // passive, passive, puncher, shooter, shooter
            public AIManager[] police;
            public Item[] pickups;       // health, armour, ammo
        }

        static void People(Handles h, Transform city, Transform canvas, Transform group)
        {
            Weapon[] weapons = h.resources.all_weapons;
            h.resources.all_items = new[]
            {
                Pickup("Money Drop", Items.money, null, 20, null, Vector3.zero),
                Pickup("Pistol Drop", Items.weapon, weapons[1], 0, null, Vector3.zero),
            };
            h.pickups = new[]
            {
                Pickup("Health Pickup", Items.health, null, 50, city, new Vector3(-30, 0, 85)),
                Pickup("Armour Pickup", Items.armor, null, 50, city, new Vector3(-27, 0, 85)),
                Pickup("Ammo Pickup", Items.ammo, weapons[1], 0, city, new Vector3(-24, 0, 85)),
            };

            // Zombies punch with the fist only; the pool lends them to CreateAI's zones, which fill
            // while the player is 20 to 200 away and faces them: from the spawn they are just out of
            // reach, so they come once the player heads north.
            ZombieAI zombie = Character<ZombieAI>("Zombie", Kit("Zombie Resources", new Item[0], weapons[0]));
            zombie.head = SceneBuilder.Obj("Head", zombie.transform);
            zombie.headHeight = 1.5f; zombie.viewRadius = 20; zombie.viewAngle = 120;
            zombie.GetComponent<DestroyGameObject>().human = true;
            MeatPosition meat = SceneBuilder.Prefab("Meat").AddComponent<MeatPosition>();
            SceneBuilder.Obj("Piece", meat.transform).transform.localPosition = Vector3.up;
            meat.gameObject.AddComponent<AudioSource>();
            DestroyGameObject pieces = meat.gameObject.AddComponent<DestroyGameObject>();
            pieces.meats = true; pieces.myRoot = meat.gameObject;
            PoolerForAI pool = h.zombiePool = SceneBuilder.Add<PoolerForAI>("PoolerForAI");
            pool.transform.position = new Vector3(0, 0, 250);
            pool.navmeshPoint = pool.transform;
            pool.zombies = new[] { zombie.gameObject }; pool.amountH = 5;
            pool.meats = new[] { meat.gameObject }; pool.amountM = 1;
            foreach (Vector3 at in new[] { new Vector3(-30, 0, 200), new Vector3(30, 0, 200) })
            {
                GizmoObject zone = SceneBuilder.Add<GizmoObject>("Zombie Zone", city);
                zone.transform.position = at;
                zone.radius = 8;
                h.createAI.spawnPoints.Add(zone);
            }

            // People and police officers walk about until provoked (police then shoot); they hold
            // the fist and the pistol and drop the scene's items.
            ResourcesManager kit = Kit("People Resources", h.resources.all_items, weapons[0], weapons[1]);
            h.people = new[]
            {
                Person("Walker A", AIAgressive.passive, 0, kit, new Vector3(-20, 0, 100)),
                Person("Walker B", AIAgressive.passive, 0, kit, new Vector3(20, 0, 100)),
                Person("Puncher", AIAgressive.puncher, 0, kit, new Vector3(-10, 0, 110)),
                Person("Shooter A", AIAgressive.shooter, 1, kit, new Vector3(-40, 0, 120)),
                Person("Shooter B", AIAgressive.shooter, 1, kit, new Vector3(40, 0, 120)),
            };
            h.police = new[]
            {
                Person("Police A", AIAgressive.shooter, 1, kit, new Vector3(-60, 0, 140)),
                Person("Police B", AIAgressive.shooter, 1, kit, new Vector3(0, 0, 140)),
                Person("Police C", AIAgressive.shooter, 1, kit, new Vector3(60, 0, 140)),
            };
            // A provoked officer shoots from within 11, and on out to 15 once it has begun.
            foreach (AIManager cop in h.police) { cop.policeAI = true; cop.policeShootDis = 11; }
            SceneBuilder.Add<PeopleSpawner>("People Spawner").people = h.people.Concat(h.police).ToArray();
        }

        static ResourcesManager Kit(string name, Item[] items, params Weapon[] weapons)
        {
            var rm = ScriptableObject.CreateInstance<ResourcesManager>();
            rm.name = name; rm.all_weapons = weapons; rm.all_items = items;
            return rm;
        }

        static AIManager Person(string name, AIAgressive kind, int weapon, ResourcesManager rm, Vector3 at)
        {
            AIManager ai = Character<AIManager>(name, rm, false);
            ai.transform.position = at;
            ai.aiAgressive = kind; ai.hashWeapon = weapon; ai.shootDistanceNormal = 15;
            return ai;
        }

        // A pickup: its trigger, effect and sound; a prefab when it has no parent (drops go away after a minute).
        static Item Pickup(string name, Items kind, Weapon weapon, int value, Transform parent, Vector3 at)
        {
            GameObject g = parent == null ? SceneBuilder.Prefab(name) : SceneBuilder.Obj(name, parent);
            g.transform.position = at;
            Box(g, Vector3.up * 0.5f, Vector3.one, true);
            Item item = g.AddComponent<Item>();
            item.item = kind; item.weapon = weapon; item.valueEffect = value; item.destroy = parent == null;
            item.clip = AudioClip.Create(name, 22050, 1, 44100, false);
            return item;
        }
    }

    // The scene's spawner of its people: starts them as the game's spawner would (nothing in src does).
    public class PeopleSpawner : MonoBehaviour
    {
        public AIManager[] people;

        void Start()
        {
            foreach (AIManager ai in people) ai.Init(null);
        }
    }
}
