using System.Linq;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace MyTPS.Tests
{
    // The city's zombies, pedestrians and police, north of the player's spawn.
    public class AITests : GameTest
    {
        const float F = 1 / 30f;

        static CityScene.Handles City()
        {
            PlayerPrefs.SetInt("FirstPlay", 1);  // no intro: the player starts on foot at (0, 0, -6), looking along +z
            SceneBuilder.Add<SocialInstance>("Social");
            CityScene.Handles h = CityScene.Build();
            Engine.Frame(F);  // started: the player placed, the people walking
            return h;
        }

        // The player (and the camera behind him) put at `at`, facing yaw.
        static void Put(CityScene.Handles h, Vector3 at, float yaw = 0)
        {
            Transform spot = new GameObject("Spot").transform;
            spot.position = at;
            spot.rotation = Quaternion.Euler(0, yaw, 0);
            h.gameManager.TeleportPlayer(spot);
        }

        // The player keeps `back` behind the target (the camera sits 0.5 to his right), the view tilted
        // down onto its body, and holds Fire with the weapon.
        static void ShootAt(CityScene.Handles h, Transform target, int weapon, float seconds, float back = 6, float tilt = -20)
        {
            h.playerManager.TakeWeapon(weapon, 3);
            h.player.EquipRuntimeWeapon(weapon);
            Put(h, target.position - new Vector3(0.5f, 0, back));
            Input.axes["Mouse Y"] = tilt;
            h.fire.OnPointerDown(new PointerEventData(null));
            for (float t = 0; t < seconds; t += F)
            {
                h.player.transform.position = h.cameraHandler.transform.position = target.position - new Vector3(0.5f, 0, back);
                Engine.Frame(F);
                Input.axes["Mouse Y"] = 0;
            }
            h.fire.OnPointerUp(new PointerEventData(null));
        }

        static bool Punching(StatesManager sm) { return sm.anim.GetBool(sm.hashAnim.punch); }

        [Fact]
        public void ZombiesSpawnInTheirZonesChaseAndPunchThenGoBackToThePoolWhenKilledOutOfView()
        {
            CityScene.Handles h = City();
            Put(h, new Vector3(0, 0, 100));  // the zones 20 to 200 ahead
            Engine.RunFor(3, F);
            // Each zone ahead takes 1 to 3 a second, up to maxZombie 20 / 4, in its radius.
            var zs = h.createAI.zombieList.ToList();
            Assert.InRange(zs.Count, 6, 10);
            Assert.Equal(zs.Count, h.gameManager.currentZombie);
            Assert.All(zs, z => Assert.Contains(h.createAI.spawnPoints, g => Vector3.Distance(z.position, g.transform.position) < 8.5f));

            // The nearest one, wounded, falls to the first hit; the shots call the others near.
            zs = zs.OrderBy(z => z.position.z).ToList();
            StatesManager dead = zs[0].GetComponent<StatesManager>();
            dead.curHealth = 10;
            ShootAt(h, zs[0], 10, 0.5f);
            Assert.True(dead.states.isDead);
            Assert.Equal("1", h.playerManager.zombieText.text);
            Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
            Engine.RunFor(5, F);
            var chasers = zs.Where(z => z.GetComponent<ZombieAI>().target == h.player.transform).ToList();
            Assert.NotEmpty(chasers);
            Assert.Contains(chasers, z => Vector3.Distance(z.position, h.player.transform.position) < 1.5f && Punching(z.GetComponent<StatesManager>()));
            Assert.InRange(h.player.curHealth, 1, 95);  // their fists landed

            // One of them, kept in reach 30 m away from the others, punches again on each loop of its clip.
            Transform fist = chasers[0];
            Put(h, h.player.transform.position - new Vector3(0, 0, 30));
            fist.position = h.player.transform.position + Vector3.forward;
            h.player.curHealth = 100;
            int hits = 0;
            for (float t = 0; t < 2.5f; t += F) { int hp = h.player.curHealth; Engine.Frame(F); hits += h.player.curHealth < hp ? 1 : 0; }
            Assert.InRange(hits, 2, 3);

            // Out of every camera's view and more than 10 away, the body goes back to the pool.
            int count = h.gameManager.currentZombie;
            Put(h, dead.transform.position + new Vector3(0, 0, 12));
            Engine.Frame(F);
            Assert.False(dead.gameObject.activeSelf);
            Assert.Same(h.zombiePool.transform, dead.transform.parent);
            Assert.Equal(count - 1, h.gameManager.currentZombie);
            Assert.DoesNotContain(dead.transform, h.createAI.zombieList);

            // ... and the pool's only zombie is handed out again, alive, hooked to the player once.
            Put(h, new Vector3(0, 0, 100));
            Engine.RunFor(1.5f, F);
            Assert.True(dead.gameObject.activeSelf && !dead.states.isDead && dead.GetComponent<ZombieAI>().head.activeSelf);
            Assert.Equal(100, dead.curHealth);
            Assert.Contains(dead.transform, h.createAI.zombieList);
            Assert.Equal(h.createAI.zombieList.Count, h.player.shootEvent.GetInvocationList().Length);
        }

        [Fact]
        public void TooManyZombiesLoseTheirBodiesAndFarOnesGoBackToThePool()
        {
            CityScene.Handles h = City();
            Put(h, new Vector3(0, 0, 100));
            Engine.RunFor(5, F);
            var zs = h.createAI.zombieList.ToList();
            Assert.Equal(10, zs.Count);  // two zones of 20 / 4

            h.settings.TrafficPeople(2);  // the People slider lowered to 2
            Engine.Frame(F);
            Assert.Equal(2, h.createAI.zombieList.Count);
            Assert.Equal(2, h.gameManager.currentZombie);
            Assert.Equal(8, zs.Count(z => z == null));
            Engine.RunFor(2, F);  // a zone's share is now 0: no new zombies
            Assert.Equal(2, h.createAI.zombieList.Count);

            // More than 150 away behind the view, with no zone ahead to move them to.
            Put(h, Vector3.zero, 180);
            Engine.Frame(F);
            Assert.Empty(h.createAI.zombieList);
            Assert.Equal(0, h.gameManager.currentZombie);
            Assert.All(zs.Where(z => z != null), z => Assert.Same(h.zombiePool.transform, z.parent));
        }

        [Fact]
        public void FastCarTurnsAZombieIntoMeatAndSendsItsBodyToThePool()
        {
            CityScene.Handles h = City();
            Put(h, new Vector3(0, 0, 100));
            Engine.RunFor(3, F);
            Put(h, new Vector3(0, 0, 130), 180);  // the zones behind the view take no more zombies
            Transform z = h.createAI.zombieList[0];
            z.position = new Vector3(z.position.x, 0, 185);  // south of the zones, apart from the others
            int count = h.gameManager.currentZombie;
            h.Car().transform.position = z.position - new Vector3(0, 0, 3.5f);  // the player's car, from its spawn
            h.Car().GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
            Vector3 at = z.position;
            MeatPosition pooled = h.zombiePool.GetComponentInChildren<MeatPosition>(true);
            Engine.Run(3, F);
            Assert.False(z.gameObject.activeSelf);
            Assert.Same(h.zombiePool.transform, z.parent);
            Assert.Equal(count - 1, h.gameManager.currentZombie);
            Assert.Equal("1", h.playerManager.zombieText.text);
            MeatPosition meat = Object.FindObjectOfType<MeatPosition>();
            Assert.Same(pooled, meat);  // the pool's own meat, not a new one
            Assert.InRange(Vector3.Distance(at, meat.transform.position), 0, 0.5f);
            Assert.Equal(Vector3.up, meat.transform.GetChild(0).localPosition);
        }

        [Fact]
        public void ShotPedestrianFleesAndPunchedPuncherFightsBack()
        {
            CityScene.Handles h = City();
            AIManager walker = h.people[0], puncher = h.people[2];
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

            // The player's fist, a step behind the puncher, hurts it; it turns and fights back.
            h.player.EquipRuntimeWeapon(0);
            Engine.RunFor(0.4f, F);
            Put(h, puncher.transform.position - new Vector3(0, 0, 1));
            h.fire.OnPointerDown(new PointerEventData(null));
            Engine.Frame(F);
            h.fire.OnPointerUp(new PointerEventData(null));
            Assert.InRange(puncher.states.curHealth, 85, 95);
            bool punched = false;
            for (int i = 0; i < 150; i++) { Engine.Frame(F); punched |= Punching(puncher.states); }
            Assert.Equal(AIStates.fight, puncher.aiState);
            Assert.True(punched);
            Assert.InRange(h.player.curHealth, 70, 95);
            Assert.InRange(Vector3.Distance(puncher.transform.position, h.player.transform.position), 0, 1.7f);
        }

        [Fact]
        public void PoliceOfficerSentAfterThePlayerShootsOnceWithinShootingDistance()
        {
            CityScene.Handles h = City();
            AIManager cop = h.police[0];
            Put(h, cop.transform.position - new Vector3(0, 0, 20));
            cop.InitPolice(null, 0);  // as the police spawner starts a chase
            Engine.Frame(F);
            Assert.False(cop.states.states.isAiming);
            ShootsFromWithinItsDistance(h, cop, 10);
        }

        // By `seconds` the officer has hit the player, aiming, from within its shooting distance.
        static void ShootsFromWithinItsDistance(CityScene.Handles h, AIManager cop, float seconds)
        {
            while (h.player.curHealth == 100 && Time.time < seconds) Engine.Frame(F);
            Assert.True(h.player.curHealth < 100);
            Assert.True(cop.states.states.isAiming);
            Assert.InRange(Vector3.Distance(cop.transform.position, h.player.transform.position), 1, cop.policeShootDis);
        }

        // Shot at from 26 m, an officer runs in and shoots from within its shooting distance, here 10.
        [Fact]
        public void PoliceOfficerShotAtFromAfarRunsInToItsShootingDistance()
        {
            CityScene.Handles h = City();
            AIManager cop = h.police[2];
            cop.gameObject.SetActive(false);  // put by and started again, as a pooled officer is
            cop.policeShootDis = 10;
            cop.gameObject.SetActive(true);
            cop.Init(null);
            ShootAt(h, cop.transform, 10, 0.5f, 26, -12);
            Assert.InRange(cop.states.curHealth, 1, 99);
            ShootsFromWithinItsDistance(h, cop, 15);
        }

        [Fact]
        public void NpcShotDeadDropsItsItemsThePlayerPicksUpAndItsBodyStays()
        {
            CityScene.Handles h = City();
            AIManager npc = h.people[3];
            ShootAt(h, npc.transform, 10, 1);
            Assert.True(npc.states.states.isDead);
            Assert.Equal("1", h.playerManager.zombieText.text);
            Assert.Equal(1, PlayerPrefs.GetInt("Kills"));

            // Money always; a shooter's weapon one time in two, the money then thrown up to 2 aside.
            Item[] drops = Object.FindObjectsOfType<Item>().Except(h.pickups).ToArray();
            Item money = drops.Single(i => i.item == Items.money);
            bool weapon = drops.Any(i => i.item == Items.weapon);
            float aside = Vector3.Distance(money.transform.position, npc.transform.position);
            Assert.True(weapon ? aside > 0 && aside <= 2 : aside < 0.01f);
            int cash = h.playerManager.money;
            h.gameManager.TeleportPlayer(money.transform);
            Engine.Run(2, F);
            Assert.True(money == null);
            Assert.InRange(h.playerManager.money - cash, 15, 24);

            // The gun (dropped again when the roll kept it) adds its magazine.
            while (!Object.FindObjectsOfType<Item>().Any(i => i.item == Items.weapon)) npc.DropItem();
            Item gun = Object.FindObjectsOfType<Item>().Single(i => i.item == Items.weapon);
            UIWeapon pistol = h.playerManager.weapons.Single(w => w.ID == 1);
            int rounds = pistol.ammo;
            h.gameManager.TeleportPlayer(gun.transform);
            Engine.Run(2, F);
            Assert.Equal((true, true, rounds + 12), (gun == null, pistol.have, pistol.ammo));

            // A dead person is no zombie: out of view and far, its body is left where it lies.
            Put(h, npc.transform.position + new Vector3(0, 0, 20));
            Engine.RunFor(1, F);
            Assert.True(npc.gameObject.activeSelf);
        }

        [Fact]
        public void DriverShotAtGetsOutThroughItsDoorAndShootsBack()
        {
            CityScene.Handles h = City();
            Put(h, new Vector3(0, 0, 80));
            CarComponents parts = h.Car().GetComponent<CarComponents>();
            parts.transform.position = new Vector3(0, 0, 92);
            AIManager driver = h.people[4];
            driver.transform.SetParent(parts.sitPoint[0], false);
            driver.Init(parts.transform);  // seated, as a traffic spawner does
            Engine.RunFor(0.5f, F);

            parts.GetComponent<VehicleHit>().HitVehicle(20, h.player.transform, true);  // as the player's bullet does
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
