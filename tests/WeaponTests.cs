using System.Linq;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MyTPS.Tests.PlayerTests;

namespace MyTPS.Tests
{
    // The weapon wheel and the weapons, fired with the HUD's Fire button.
    public class WeaponTests : GameTest
    {
        // The city's car `id` (on the vehicles' layer 14), moved from its spawn to `at`.
        static AIVehicle Car(int id, Vector3 at)
        {
            AIVehicle car = Car(id);
            car.transform.position = at;
            return car;
        }

        static void Equip(CityScene.Handles c, int id)
        {
            c.weaponButtons.Single(b => b.weaponID == id).GetComponent<Button>().onClick.Invoke();
            Engine.RunFor(0.4f, F);
        }

        [Fact]
        public void WheelEquipsAndFireShootsPunchesBurnsAndThrows()
        {
            var c = City(1, 1, 19, 17);
            var p = c.player;
            AmmoMelee hud = c.weaponWheel.transform.parent.GetComponentInChildren<AmmoMelee>();
            Text ammo = c.playerManager.ammoText;
            AIVehicle car = Car(1, new Vector3(0.5f, 0, 4));
            Drag(c.lookTouchpad, 0, -30);  // looks down onto the car

            // The fist: no ammo on the HUD, Fire punches.
            c.fire.OnPointerDown(O);
            Engine.Frame(F);
            c.fire.OnPointerUp(O);
            Assert.True(p.anim.GetBool("punch"));
            Assert.Equal(("", Color.clear), (ammo.text, hud.curAmmo.color));

            AnimationWeapon wheel = c.weaponWheel;
            Click(c.openWheel);
            Click(c.weaponGroups[1]);  // Pistols
            Assert.True(wheel.animator.GetBool("WT") && wheel.animator.GetBool("PP"));
            Equip(c, 1);
            Assert.False(wheel.animator.GetBool("WT"));
            Assert.Same(c.weaponButtons.Single(b => b.weaponID == 1).sprite, wheel.GetComponent<Image>().sprite);
            Assert.True(p.curWeapon.m_instance.activeInHierarchy && p.curWeapon.m_instance.transform.parent.name == "RightHand");
            Assert.Equal(("12/12", Color.white), (ammo.text, hud.curAmmo.color));

            // The pistol: a round, the muzzle, a hit on the car, the crosshair opens.
            c.fire.OnPointerDown(O);
            Engine.Frame(F);
            Assert.Equal("11/12", ammo.text);
            Assert.InRange(car.health, 975, 985);
            Assert.True(p.curWeapon.w_hook.particles[0].isPlaying);
            Assert.Contains(c.pooler.poolDictionaty["Hit"], h => h.activeSelf);
            Assert.Equal(45f, c.input.crosshair.targetSpread.value.x, 0);
            c.fire.OnPointerUp(O);
            Engine.RunFor(1, F);
            Assert.InRange(c.input.crosshair.targetSpread.value.x, 40, 43);  // falls back toward rest

            // The flamethrower burns what its spray reaches, the car 8 each physics step.
            Equip(c, 19);
            ParticleSystem flame = p.curWeapon.m_instance.GetComponentInChildren<ParticleSystem>();
            float hp = car.health;
            c.fire.OnPointerDown(O);
            Engine.Run(4, 0.06f);  // a shot of fuel each 0.05 s
            Assert.True(flame.isPlaying);
            Assert.Equal("96/100", ammo.text);
            Assert.Equal(hp - 3 * 3 * 8, car.health);  // the steps of the three frames after the press
            c.fire.OnPointerUp(O);
            Engine.Frame(F);
            Assert.False(flame.isPlaying);

            // The grenade, aimed along its path, blows the car up.
            Drag(c.lookTouchpad, 0, 30);
            Equip(c, 17);
            Vector3 cam = c.mainCamera.transform.localPosition;
            c.fire.OnPointerDown(O);
            Engine.Frame(F);
            Assert.True(Object.FindObjectOfType<PathPreview>().pointCount > 2);
            Engine.RunFor(0.6f, F);
            c.fire.OnPointerUp(O);
            Assert.True(car.dead);
            Assert.NotEqual(cam, c.mainCamera.transform.localPosition);  // the blast shakes the camera

            // The flame sets a zombie in its way on fire.
            Equip(c, 19);
            StatesManager z = Zombies(c, p.transform.position + new Vector3(0.3f, 0, 3))[0];
            c.fire.OnPointerDown(O);
            Engine.Run(3, 0.06f);
            c.fire.OnPointerUp(O);
            Assert.True(z.flameParticle.isPlaying && z.anim.GetBool(z.hashAnim.flame));
            Assert.InRange(z.curHealth, 1, 92);
        }

        [Fact]
        public void GunKeepsItsRateAndReloadsAnEmptyMagazine()
        {
            var c = City(1, 1);
            var p = c.player;
            Equip(c, 1);
            p.curWeapon.curAmmo = 2;
            c.fire.OnPointerDown(O);
            Engine.Frame(0.08f);
            Assert.Equal(1, p.curWeapon.curAmmo);
            Engine.Run(3, 0.08f);
            Assert.Equal(1, p.curWeapon.curAmmo);  // 0.3 s between pistol shots
            Engine.Frame(0.08f);
            Assert.Equal(0, p.curWeapon.curAmmo);
            Engine.Frame(0.08f);
            Assert.Equal(12, p.curWeapon.curAmmo);  // the empty magazine reloads instead of firing
            Assert.True(p.states.isInteracting);
            Engine.Run(18, 0.08f);
            Assert.Equal(12, p.curWeapon.curAmmo);  // no shot while the reload plays
            Engine.Run(2, 0.08f);
            Assert.Equal(11, p.curWeapon.curAmmo);
        }

        // Zombies of the city's pool, started as CreateAI does (in its first zone) and left standing.
        static StatesManager[] Zombies(CityScene.Handles c, params Vector3[] at)
        {
            var zone = new Sector { go = c.createAI.spawnPoints[0], radius = 5, height = 2 };
            return at.Select(pos =>
            {
                ZombieAI z = c.zombiePool.TakeFromPool(PoolObjs.zombies, pos, Quaternion.identity).GetComponent<ZombieAI>();
                z.Init(zone);
                z.ChangeAIState(ZombieState.stay);
                c.createAI.zombieList.Add(z.transform);
                return z.states;
            }).ToArray();
        }

        [Fact]
        public void GrenadeHurtsWhatLiesWithinItsRadiusAndHeadshotsPayMore()
        {
            var c = City(1);
            AIVehicle near = Car(1, new Vector3(20, 0, 20)), far = Car(2, new Vector3(20, 0, 30));
            StatesManager[] z = Zombies(c, new Vector3(24, 0, 20), new Vector3(28, 0, 20), new Vector3(28, 0, 16));
            Engine.Frame(F);

            // Thrown up and over from behind the near car, it bursts where it meets the ground.
            GameObject g = ObjectPooler.instance.SpawnFromPool("Grenade", new Vector3(20, 1.5f, 10), Quaternion.identity);
            g.GetComponent<Bullet>().Fly(g.transform.position, new Vector3(0, 5, 5));
            Engine.RunFor(1.5f, F);
            Vector3 burst = c.pooler.poolDictionaty["Expl"].Single(e => e.activeSelf).transform.position;
            Near(new Vector3(20, 0.1f, 16), burst, 0.5f);
            Assert.True(near.dead);
            Assert.Equal(1000f, far.health);  // 14 away, past the radius of 6
            Assert.Equal(new[] { true, false, false }, z.Select(s => s.states.isDead));  // 5.7, 8.9 and 8 away
            Assert.Equal(new[] { false, true, true }, z.Select(s => c.createAI.zombieList.Contains(s.transform)));  // turned to meat
            Assert.Equal(15, c.playerManager.money);

            var shot = new RuntimeWeapon { w_actual = ScriptableObject.CreateInstance<Weapon>() };
            shot.w_actual.damage = 150;
            z[1].GetHit(shot, true, z[1].transform.position + Vector3.up * 1.6f);
            z[2].GetHit(shot, true, z[2].transform.position + Vector3.up * 1.4f);
            Engine.Run(3, F);
            Assert.Equal(new[] { false, true }, z.Skip(1).Select(s => s.GetComponent<ZombieAI>().head.activeSelf));
            Assert.Equal(15 + 25 + 15, c.playerManager.money);
            Assert.Equal("3", c.playerManager.zombieText.text);

            // Thrown down, it bursts in the air once near where its line meets the ground.
            g = ObjectPooler.instance.SpawnFromPool("Grenade", new Vector3(-20, 1.5f, 10), Quaternion.identity);
            g.GetComponent<Bullet>().Fly(g.transform.position, new Vector3(0, -1.5f, 5));
            Engine.RunFor(1, F);
            burst = c.pooler.poolDictionaty["Expl"].Single(e => e.activeSelf && e.transform.position.x < 0).transform.position;
            Assert.InRange(burst.y, 0.5f, 1.5f);
        }
    }
}
