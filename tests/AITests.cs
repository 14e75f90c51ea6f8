using System.Collections.Generic;
using System.Linq;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

namespace MyTPS.Tests
{
    // Jobs 20 and 21: zombies, pedestrians and police in the city.
    public class AITests : GameTest
    {
        const float F = 1 / 30f;

        static CityScene.Handles City()
        {
            PlayerPrefs.SetInt("FirstPlay", 1);  // no intro: the player starts on foot at (0, 0, -6), looking along +z
            SceneBuilder.Add<SocialInstance>("Social");
            return CityScene.Build();
        }

        // The people's weapons (fist, pistol) and the pickups they drop.
        static ResourcesManager Kit(CityScene.Handles h)
        {
            var rm = ScriptableObject.CreateInstance<ResourcesManager>();
            rm.all_weapons = h.resources.all_weapons.Take(2).ToArray();
            rm.all_items = new[] { Drop(Items.money, null), Drop(Items.weapon, rm.all_weapons[1]) };
            return rm;
        }

        static Item Drop(Items kind, Weapon w)
        {
            Item i = SceneBuilder.Prefab(kind + " Pickup").AddComponent<Item>();
            i.item = kind; i.weapon = w; i.valueEffect = 20;
            i.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return i;
        }

        // The zombie pool and the spawn zones, as the city scene holds them.
        static PoolerForAI Zombies(CityScene.Handles h, params Vector3[] zones)
        {
            ZombieAI z = CityScene.Character<ZombieAI>("Zombie", Kit(h));
            z.head = SceneBuilder.Obj("Head", z.transform);
            z.headHeight = 1.5f; z.viewRadius = 30; z.viewAngle = 120;
            z.GetComponent<DestroyGameObject>().human = true;
            var pool = SceneBuilder.Add<PoolerForAI>("PoolerForAI");
            pool.navmeshPoint = pool.transform;
            pool.zombies = new[] { z.gameObject };
            pool.amountH = 5;
            MeatPosition meat = SceneBuilder.Prefab("Meat").AddComponent<MeatPosition>();
            SceneBuilder.Obj("Piece", meat.transform).transform.localPosition = Vector3.up;
            meat.gameObject.AddComponent<AudioSource>();
            DestroyGameObject pieces = meat.gameObject.AddComponent<DestroyGameObject>();
            pieces.meats = true; pieces.myRoot = meat.gameObject;
            pool.meats = new[] { meat.gameObject };
            pool.amountM = 1;
            foreach (Vector3 p in zones)
            {
                var zone = SceneBuilder.Add<GizmoObject>("Zone");
                zone.radius = 5; zone.transform.position = p;
                h.createAI.spawnPoints.Add(zone);
            }
            SceneBuilder.Activate();
            return pool;
        }

        // Nothing in the game spawns people: a person is placed as a spawner would and started by its Init.
        static AIManager Person(ResourcesManager rm, AIAgressive kind, Vector3 at, Transform seat = null)
        {
            AIManager ai = CityScene.Character<AIManager>("Person", rm);
            ai.aiAgressive = kind; ai.hashWeapon = 1; ai.shootDistanceNormal = 15;
            return Object.Instantiate(ai.gameObject, at, Quaternion.identity, seat).GetComponent<AIManager>();
        }

        // The player keeps 6 behind the target (the camera sits 0.5 to his right), the view tilted
        // down onto its body, and holds Fire with the weapon.
        static void ShootAt(CityScene.Handles h, Transform target, int weapon, float seconds)
        {
            h.playerManager.TakeWeapon(weapon, 3);
            h.player.EquipRuntimeWeapon(weapon);
            h.gameManager.TeleportPlayer(h.respPlayer);
            Input.axes["Mouse Y"] = -20;
            h.fire.OnPointerDown(new PointerEventData(null));
            for (float t = 0; t < seconds; t += F)
            {
                h.player.transform.position = h.cameraHandler.transform.position = target.position - new Vector3(0.5f, 0, 6);
                Engine.Frame(F);
                Input.axes["Mouse Y"] = 0;
            }
            h.fire.OnPointerUp(new PointerEventData(null));
        }

        static bool Punching(StatesManager sm) { return sm.anim.GetBool(sm.hashAnim.punch); }

        [Fact]
        public void ZombiesSpawnInViewChaseAndPunchThenGoBackToThePoolWhenKilled()
        {
            CityScene.Handles h = City();
            PoolerForAI pool = Zombies(h, new Vector3(0, 0, 40), new Vector3(0, 0, -60), new Vector3(0, 0, 8));
            Engine.RunFor(5, F);
            // Only the zone ahead, in view and 20 to 200 away, takes zombies: maxZombie 20 / 4 of them.
            List<Transform> zs = h.createAI.zombieList.ToList();
            Assert.Equal(5, zs.Count);
            Assert.Equal(5, h.gameManager.currentZombie);
            Assert.All(zs, z => Assert.InRange(Vector3.Distance(z.position, new Vector3(0, 0, 40)), 0, 5.5f));

            // The nearest one, wounded, falls to the first hit before the others step into the line of fire.
            zs = zs.OrderBy(z => z.position.z).ToList();
            StatesManager dead = zs[0].GetComponent<StatesManager>();
            dead.curHealth = 10;
            ShootAt(h, zs[0], 10, 0.5f);
            Assert.True(dead.states.isDead);
            Assert.Equal("1", h.playerManager.zombieText.text);
            Assert.Equal(1, PlayerPrefs.GetInt("Kills"));

            // The others heard the shots: they run to the player and punch.
            Engine.RunFor(5, F);
            Assert.All(zs.Skip(1), z =>
            {
                Assert.Same(h.player.transform, z.GetComponent<ZombieAI>().target);
                Assert.InRange(Vector3.Distance(z.position, h.player.transform.position), 0, 1.5f);
                Assert.True(Punching(z.GetComponent<StatesManager>()));
            });

            // Out of sight and more than 10 away, the body goes back to the pool ...
            h.gameManager.TeleportPlayer(h.respPlayer);
            dead.GetComponent<DestroyGameObject>().myBody.isVisible = false;
            Engine.Frame(F);
            Assert.False(dead.gameObject.activeSelf);
            Assert.Same(pool.transform, dead.transform.parent);
            Assert.Equal(4, h.gameManager.currentZombie);
            Assert.DoesNotContain(dead.transform, h.createAI.zombieList);

            // ... and the pool's only zombie is handed out again, alive, hooked to the player once.
            Engine.RunFor(1.5f, F);
            Assert.True(dead.gameObject.activeSelf && !dead.states.isDead && dead.GetComponent<ZombieAI>().head.activeSelf);
            Assert.Equal(100, dead.curHealth);
            Assert.Contains(dead.transform, h.createAI.zombieList);
            Assert.Equal(5, h.gameManager.currentZombie);
            Assert.Equal(5, h.player.shootEvent.GetInvocationList().Length);
        }

        [Fact]
        public void TooManyZombiesLoseTheirBodiesAndFarOnesGoBackToThePool()
        {
            CityScene.Handles h = City();
            PoolerForAI pool = Zombies(h, new Vector3(0, 0, 40));
            Engine.RunFor(5, F);
            List<Transform> zs = h.createAI.zombieList.ToList();
            Assert.Equal(5, zs.Count);

            h.settings.TrafficPeople(2);  // the People slider lowered to 2
            Engine.Frame(F);
            Assert.Equal(2, h.createAI.zombieList.Count);
            Assert.Equal(2, h.gameManager.currentZombie);
            Assert.Equal(3, zs.Count(z => z == null));
            Engine.RunFor(2, F);  // a zone's share is now 0: no new zombies
            Assert.Equal(2, h.createAI.zombieList.Count);

            // 210 away behind the view, with no zone in reach to move them to.
            Transform far = new GameObject("Far").transform;
            far.position = new Vector3(0, 0, 250);
            h.gameManager.TeleportPlayer(far);
            Engine.Frame(F);
            Assert.Empty(h.createAI.zombieList);
            Assert.Equal(0, h.gameManager.currentZombie);
            Assert.All(zs.Where(z => z != null), z => Assert.Same(pool.transform, z.parent));
        }

        [Fact]
        public void FastCarTurnsAZombieIntoMeatAndSendsItsBodyToThePool()
        {
            CityScene.Handles h = City();
            PoolerForAI pool = Zombies(h, new Vector3(0, 0, 40));
            Engine.RunFor(5, F);
            Transform z = h.createAI.zombieList[0];
            GameObject car = Object.Instantiate(h.carPrefabs[0], z.position - new Vector3(0, 0, 3.5f), Quaternion.identity);
            car.tag = "Vehicle";
            car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
            Vector3 at = z.position;
            Engine.Run(3, F);
            Assert.False(z.gameObject.activeSelf);
            Assert.Same(pool.transform, z.parent);
            Assert.Equal(4, h.gameManager.currentZombie);
            Assert.Equal("1", h.playerManager.zombieText.text);
            MeatPosition meat = Object.FindObjectOfType<MeatPosition>();
            Assert.InRange(Vector3.Distance(at, meat.transform.position), 0, 0.5f);
            Assert.Equal(Vector3.up, meat.transform.GetChild(0).localPosition);
        }

        [Fact]
        public void ShotPedestrianFleesAndPunchedPuncherFightsBack()
        {
            CityScene.Handles h = City();
            ResourcesManager rm = Kit(h);
            AIManager walker = Person(rm, AIAgressive.passive, new Vector3(4, 0, 10));
            walker.Init(null);
            Vector3 start = walker.transform.position;
            Engine.RunFor(1, F);
            Assert.True(Vector3.Distance(start, walker.transform.position) > 1);  // it walks about

            ShootAt(h, walker.transform, 1, 0.5f);
            Engine.RunFor(0.3f, F);
            Assert.Equal(AIStates.run, walker.aiState);
            Assert.InRange(walker.states.curHealth, 1, 99);
            float d = Vector3.Distance(walker.transform.position, h.player.transform.position);
            Engine.RunFor(2, F);
            Assert.True(Vector3.Distance(walker.transform.position, h.player.transform.position) > d + 4);

            AIManager puncher = Person(rm, AIAgressive.puncher, h.player.transform.position + new Vector3(-6, 0, 6));
            puncher.Init(null);
            Engine.Frame(F);
            puncher.Reaction(h.player.transform, null, false, true);  // a punch lands on it
            bool punched = false;
            for (int i = 0; i < 150; i++) { Engine.Frame(F); punched |= Punching(puncher.states); }
            Assert.Equal(AIStates.fight, puncher.aiState);
            Assert.True(punched);
            Assert.InRange(Vector3.Distance(puncher.transform.position, h.player.transform.position), 0, 1.7f);
        }

        [Fact]
        public void PoliceOfficerShootsAtThePlayerOnceWithinShootingDistance()
        {
            CityScene.Handles h = City();
            AIManager cop = Person(Kit(h), AIAgressive.shooter, new Vector3(0, 0, 16));
            cop.policeAI = true;
            cop.policeShootDis = 12;  // set by the scene, as shootDistanceNormal is
            cop.InitPolice(null, 0);
            Engine.Frame(F);
            Assert.False(cop.states.states.isAiming);
            while (h.player.curHealth == 100 && Time.time < 10) Engine.Frame(F);
            Assert.True(h.player.curHealth < 100);
            Assert.True(cop.states.states.isAiming);
            Assert.InRange(Vector3.Distance(cop.transform.position, h.player.transform.position), 1, 12);
        }

        [Fact]
        public void NpcShotDeadDropsItsItemsAndItsBodyStays()
        {
            CityScene.Handles h = City();
            AIManager npc = Person(Kit(h), AIAgressive.shooter, new Vector3(0, 0, 10));
            npc.Init(null);
            Engine.Frame(F);
            ShootAt(h, npc.transform, 10, 1);
            Assert.True(npc.states.states.isDead);
            Assert.Equal("1", h.playerManager.zombieText.text);
            Assert.Equal(1, PlayerPrefs.GetInt("Kills"));

            // Money always; a shooter's weapon one time in two, the money then thrown 2 aside.
            Item[] items = Object.FindObjectsOfType<Item>();
            Item money = items.Single(i => i.item == Items.money);
            bool weapon = items.Any(i => i.item == Items.weapon);
            Assert.Equal(weapon ? 2 : 0, Vector3.Distance(money.transform.position, npc.transform.position), 2);

            // A dead person is no zombie: out of sight and far, its body is left where it lies.
            h.gameManager.TeleportPlayer(h.respPlayer);
            npc.GetComponent<DestroyGameObject>().myBody.isVisible = false;
            Engine.RunFor(1, F);
            Assert.True(npc.gameObject.activeSelf);
        }

        [Fact]
        public void DriverShotAtGetsOutThroughItsDoorAndShootsBack()
        {
            CityScene.Handles h = City();
            GameObject car = Object.Instantiate(h.carPrefabs[0], new Vector3(0, 0, 12), Quaternion.identity);
            CarComponents parts = car.GetComponent<CarComponents>();
            AIManager driver = Person(Kit(h), AIAgressive.shooter, Vector3.zero, parts.sitPoint[0]);
            driver.Init(car.transform);
            Engine.RunFor(0.5f, F);

            car.GetComponent<VehicleHit>().HitVehicle(20, h.player.transform, true);  // as the player's bullet does
            float opened = 0;
            while (driver.aiState != AIStates.shoot && Time.time < 8)
            {
                Engine.Frame(F);
                opened = Mathf.Max(opened, parts.doors[0].door.localEulerAngles.y);
            }
            Assert.Equal(45, opened, 1);
            Assert.Equal(0, parts.doors[0].door.localEulerAngles.y, 1);
            Assert.Null(driver.transform.parent);
            Assert.Equal(AIStates.shoot, driver.aiState);
        }
    }
}
