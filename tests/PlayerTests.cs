/*
 * Drives the player on foot in the city scene by feeding pointer events into its touch controls
 * and stepping the engine by a fixed time step. City seeds FirstPlay and the owned weapons, builds
 * the scene and runs it past the start weapon's equip. The helpers turn a drag, a joystick push or
 * a pickup into the right event order, and the tests then read components, UI and PlayerPrefs.
 * Because every timed run uses F, distances, drains and timers come out the same on every run.
 */
using System.Linq;
using CnControls;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MyTPS.Tests
{
    // The player on foot in the city scene, driven by its InputHandler.
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// The frame step in seconds for all timed runs; 0.4 s is 8 frames.
        /// </summary>
        internal const float F = 0.05f;

        internal static CityScene.Handles City(int firstPlay, params int[] owned)
        {
            PlayerPrefs.SetInt("FirstPlay", firstPlay);
            foreach (int id in owned) PlayerPrefs.SetInt("Weap" + id, 1);
            CityScene.Handles c = CityScene.Build();
            Engine.RunFor(0.4f, F);  // past the start weapon's equip
            return c;
        }

        /// <summary>
        /// Position and delta are the same vector, so a single OnDrag from the origin reads as the
        /// full move.
        /// </summary>
        internal static PointerEventData At(float x, float y) { return new PointerEventData(null) { position = new Vector2(x, y), delta = new Vector2(x, y) }; }
        internal static readonly PointerEventData O = At(0, 0);

        /// <summary>
        /// Down, drag, one frame, then up, so the look input is applied for exactly one frame.
        /// </summary>
        internal static void Drag(Touchpad pad, float dx, float dy) { pad.OnPointerDown(O); pad.OnDrag(At(dx, dy)); Engine.Frame(F); pad.OnPointerUp(); }

        /// <summary>
        /// Pushes the move stick straight forward, or releases it.
        /// </summary>
        static void Walk(CityScene.Handles c, bool on) { if (on) Push(c.moveJoystick, 0, 1); else c.moveJoystick.OnPointerUp(O); }

        /// <summary>
        /// Single throws if the weapon is absent or listed twice.
        /// </summary>
        static RuntimeWeapon Rw(StatesManager p, int id) { return p.runtime.runtime_weapons.Single(r => r.w_actual.id == id); }

        [Fact]
        public void GameStartLoadsTheSaveAndTheSkippedIntroHandsTheCarOver()
        {
            PlayerPrefs.SetInt("Cloth", 1); PlayerPrefs.SetInt("Car", 1); PlayerPrefs.SetInt("money", 700);
            PlayerPrefs.SetInt("health", 60); PlayerPrefs.SetInt("Ammo1", 20); PlayerPrefs.SetFloat("Sens", 0.04f);
            var c = City(0, 1);
            var pm = c.playerManager;

            Assert.Equal(new[] { true, true, false, false, false }, pm.clothes.Select(g => g.activeSelf));
            Assert.Same(pm.clothMaterial[1], pm.playerRender.sharedMaterial);
            Assert.Equal(("700", 0.15f, 0.04f), (pm.moneyText.text, pm.healthBar.fillAmount, c.cameraHandler.rotateSpeed));
            Assert.Equal(new[] { 1 }, pm.weapons.Where(w => w.weapUI.activeSelf).Select(w => w.ID));
            // The 20 saved rounds fill the 12-round magazine first and leave 8 carried.
            Assert.Equal((12, 8), (Rw(c.player, 1).curAmmo, Rw(c.player, 1).curCarrying));  // the saved 20 rounds

            // The intro: the chosen car drives itself with the player in it.
            AIVehicle car = c.player.GetComponentInParent<AIVehicle>();
            // The car prefab follows the saved Car value of 1.
            Assert.Equal("Car 1(Clone)", car.name);
            Assert.Equal((CharState.car, VehicleStatus.AI), (c.player.curState, car.vehicleStatus));
            // During the intro the camera, the UI group and the base stay hidden, and FirstPlay is
            // already written as 1.
            Assert.False(c.mainCamera.gameObject.activeSelf || pm.groupUI.activeSelf || c.baseTr.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));
            Engine.RunFor(1, F);
            Assert.True(car.transform.position.z > c.firstRespCar.position.z + 1);  // drives

            c.skipIntro.onClick.Invoke();
            // 1.55 s after the skip, the car is handed to the player at the first car spawn point.
            Engine.RunFor(1.55f, F);
            Assert.Equal(VehicleStatus.Player, car.vehicleStatus);
            Near(c.respOurCar[0].position, car.transform.position, 0.5f);
            Assert.True(c.mainCamera.gameObject.activeSelf && pm.groupUI.activeSelf && c.baseTr.gameObject.activeSelf);
        }

        [Fact]
        public void JoystickWalksAlongTheCameraSprintDrainsAndLocksCrouchShrinks()
        {
            var c = City(1);
            var p = c.player;
            Sprint sp = c.playerManager.sprintUI;

            Drag(c.lookTouchpad, 100, 0);
            Assert.Equal(23f, c.cameraHandler.LookAngle, 3);  // 100 px at the default 0.023

            Vector3 start = p.transform.position;
            Walk(c, true);
            Engine.RunFor(1, F);
            Vector3 walked = p.transform.position - start;
            // One second at about 3 units per second, the same speed seen after sprint locks.
            Assert.InRange(walked.magnitude, 2.6f, 3.05f);
            // The walk follows the camera's 23 degree yaw, within 5 degrees.
            Assert.InRange(Vector3.Angle(Quaternion.Euler(0, 23, 0) * Vector3.forward, walked), 0, 5);

            c.sprint.OnPointerDown(O);
            Engine.RunFor(1, F);
            Assert.True(p.states.isRunning && sp.canvasSp.gameObject.activeSelf);
            // Sprinting doubles the walk speed to 6, and the bar drops 0.2 per second, to 0.8
            // after one second.
            Assert.Equal(6f, p.rigid.velocity.magnitude, 1);
            Assert.Equal(0.8f, sp.sliderSp.value, 2);
            // 1 + 4.2 = 5.2 s in total, just past the five seconds that empty the bar.
            Engine.RunFor(4.2f, F);  // five seconds empty the bar and lock sprint
            Assert.False(sp.canSp || p.states.isRunning);
            Assert.Equal(3f, p.rigid.velocity.magnitude, 1);
            Assert.True(sp.canvasSp.alpha < 1);

            c.sprint.OnPointerUp(O);
            Walk(c, false);
            Engine.RunFor(4.85f, F);
            Assert.False(sp.canSp);
            // 4.85 s is not enough; sprint unlocks only once a full five seconds of standing have
            // passed.
            Engine.RunFor(0.15f, F);  // full again after five seconds standing
            Assert.True(sp.canSp && !sp.canvasSp.gameObject.activeSelf);

            CapsuleCollider cc = p.GetComponent<CapsuleCollider>();
            for (int i = 0; i < 2; i++)
            {
                c.crouch.OnPointerDown(O); Engine.Frame(F); c.crouch.OnPointerUp(O);
                // The first press shrinks the capsule from 1.8 to 1.2 and the second restores it;
                // the centre stays at half the height.
                Assert.Equal(i == 0 ? (1.2f, 0.6f) : (1.8f, 0.9f), (cc.height, cc.center.y));
            }
        }

        // The player put on one of the city's pickups, for two frames.
        static void Stand(CityScene.Handles c, Item item) { c.gameManager.TeleportPlayer(item.transform); Engine.Run(2, F); }

        [Fact]
        public void DamageGoesThroughArmourPickupsCapAndDeathRespawns()
        {
            PlayerPrefs.SetInt("money", 1000);
            var c = City(1);
            var p = c.player;
            var pm = c.playerManager;

            Item health = c.pickups[0], armor = c.pickups[1], ammo = c.pickups[2];
            Stand(c, health);
            // Unity objects compare equal to null once destroyed, so a pickup that is still
            // non-null was not taken.
            Assert.True(health != null);  // full health leaves it lying
            p.TakeArmor(30);
            // A bare weapon whose damage is 45.
            var claw = new RuntimeWeapon { w_actual = ScriptableObject.CreateInstance<Weapon>() };
            claw.w_actual.damage = 45;
            p.GetHit(claw, false, p.transform.position);  // a bullet: 30 off the armour, 15 off health
            Assert.Equal((0, 85), (p.curArmor, p.curHealth));
            Stand(c, armor);
            Stand(c, health);
            // Health comes back to 100 and armour stops at 50, and both pickups are taken.
            Assert.Equal((true, 100, 50), (armor == null && health == null, p.curHealth, p.curArmor));  // capped
            UIWeapon pistol = pm.weapons.Single(w => w.ID == 1);
            int rounds = pistol.ammo;
            Stand(c, ammo);
            Assert.Equal((true, true, rounds + 12), (ammo == null, pistol.have, pistol.ammo));  // a magazine

            // A fall costs 10 a metre above 2, after the armour.
            p.transform.position = new Vector3(0, 10, -20);
            // 1.8 s is enough for the fall and the landing.
            Engine.RunFor(1.8f, F);
            Assert.Equal(0, p.curArmor);
            Assert.InRange(p.curHealth, 76, 80);  // from 9.2 m, where it passed 4 m/s

            c.people[0].states.ExplosionHit(500, false, false);  // a pedestrian lies dead in the city
            p.ExplosionHit(500, false);
            Assert.True(p.states.isDead);
            Engine.RunFor(1, F);
            // While dead, the message reads "Eated", the play UI is hidden and the camera has
            // turned 20 degrees around the body.
            Assert.Equal(("Eated", false, 20f), (pm.massiveText.GetComponent<Text>().text, c.gameManager.TPS_UI.activeSelf, Mathf.Round(c.cameraHandler.LookAngle)));  // the camera circles the body
            Engine.RunFor(2.5f, F);
            Assert.False(p.states.isDead);
            Near(c.respPlayer.position, p.transform.position, 0.3f);
            // Respawning costs 150 of the 1000 money, and the new balance is saved to prefs at
            // once.
            Assert.Equal((100, 850, 850), (p.curHealth, pm.money, PlayerPrefs.GetInt("money")));
            Assert.True(c.gameManager.TPS_UI.activeSelf && !pm.massiveText.activeSelf && c.cameraHandler.LookAngle == 0);
            Vector3 start = p.transform.position;
            Walk(c, true);
            Engine.RunFor(0.5f, F);
            Walk(c, false);
            Assert.True(p.transform.position.z > start.z + 1);  // walks again

            // Stop on the death screen: the mission save comes back, no charge.
            PlayerPrefs.SetInt("M_money", 400);
            p.ExplosionHit(500, false);
            Engine.RunFor(1, F);
            // StopDeath is called while the death screen is showing.
            pm.StopDeath();
            Engine.RunFor(2.5f, F);
            Assert.False(p.states.isDead || pm.blackPanel.gameObject.activeSelf);
            // The money comes from the mission save of 400 rather than from a charge.
            Assert.Equal((100, 400), (p.curHealth, pm.money));
            Assert.True(c.createAI.createZombie);
            Near(c.respPlayer.position, p.transform.position, 0.3f);
        }

        [Fact]
        public void MoneyCountsUpMessagesShowAndSavesLoadBack()
        {
            var c = City(1);
            var pm = c.playerManager;
            var p = c.player;

            // The balance jumps at once, but the text starts at the old 1000 and counts up.
            pm.TakeMoney(2500, false);
            Assert.Equal("1000", pm.moneyText.text);
            Engine.Frame(F);
            // The text climbs by 100 per frame.
            Assert.Equal("1100", pm.moneyText.text);
            Engine.Run(60, F);
            Assert.Equal("2500", pm.moneyText.text);
            Assert.Equal("2500", c.gunShop.money.text);

            // ListScore adds to the money at once: 2500 + 15 = 2515, then + 25 = 2540, with one
            // popup shown per frame.
            c.gameManager.ListScore(15);
            c.gameManager.ListScore(25);
            Engine.Frame(F);
            Text[] popups() => pm.groupUI.GetComponentsInChildren<Text>().Where(t => t.name == "Floating Score(Clone)").ToArray();
            Assert.Equal(new[] { " + 15$" }, popups().Select(t => t.text));
            Assert.Equal(2515, pm.money);
            Engine.Run(2, F);
            Assert.Equal((2, 2540), (popups().Length, pm.money));

            Text mes = pm.message.GetComponentInChildren<Text>(true);
            pm.TextMessage(1, "Hello", false);
            // A second message without the replace flag is dropped while the first is showing.
            pm.TextMessage(1, "Dropped", false);
            Engine.Frame(F);
            Assert.True(pm.message.activeSelf && mes.text == "Hello");
            pm.TextMessage(1, "Next", true);  // slides the first out and shows the next
            Engine.RunFor(0.6f, F);
            Assert.Equal("Next", mes.text);
            pm.StopMes();
            Engine.RunFor(0.6f, F);
            Assert.False(pm.message.activeSelf);

            pm.TakeWeapon(10, 2);  // two magazines of the M16
            // 30 damage leaves health at 70.
            p.ExplosionHit(30, false);
            // The normal save records 70 health, no armour and only the M16.
            pm.Save(false);
            // 2540 - 540 leaves 2000, which MissionSave then records together with the pistol and
            // 10 armour.
            pm.TakeMoney(-540, false);
            pm.TakeWeapon(1, 1);
            p.TakeArmor(10);
            pm.MissionSave();
            pm.TakeMoney(-2000, false);
            p.TakeHeal(100);

            pm.Init(false);
            Assert.Equal((0, 70, 0), (pm.money, p.curHealth, p.curArmor));  // TakeMoney writes "money" at once
            Assert.Equal(new[] { 10 }, pm.weapons.Where(w => w.have).Select(w => w.ID));
            // Two magazines of the M16 give 30 loaded and 30 carried.
            Assert.Equal((30, 30), (Rw(p, 10).curAmmo, Rw(p, 10).curCarrying));
            // The second argument loads the mission save instead of the normal save.
            pm.Init(false, true);
            Assert.Equal((2000, 70, 10), (pm.money, p.curHealth, p.curArmor));
            Assert.Equal(new[] { 1, 10 }, pm.weapons.Where(w => w.have).Select(w => w.ID).OrderBy(i => i));
            // The pistol from the mission save has one loaded magazine and nothing carried.
            Assert.Equal((12, 0), (Rw(p, 1).curAmmo, Rw(p, 1).curCarrying));
        }
    }
}
