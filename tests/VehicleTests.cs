using System.Linq;
using CnControls;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MyTPS.Tests
{
    // Cars, the tank and the helicopter's height, in the city scene (and the base's exit trigger, reached by car).
    // The car is driven with the HUD's pedals.
    public class VehicleTests : GameTest
    {
        // The city without the intro: the player on foot beside the cars, all owned but car 1 when
        // hidden is set.
        static CityScene.Handles City(bool hidden = false)
        {
            PlayerPrefs.SetInt("FirstPlay", 1);
            for (int i = hidden ? 2 : 1; i < CityScene.CarCount; i++) PlayerPrefs.SetInt("CarHave" + i, 1);
            CityScene.Handles c = CityScene.Build();
            Engine.Run(5);
            return c;
        }

        static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

        static void Until(System.Func<bool> done) { for (int i = 0; i < 600 && !done(); i++) Engine.Frame(); }

        // The pedal pressed (down) or released on screen.
        static void Pedal(EventTrigger pedal, bool down)
        {
            Assert.True(pedal.gameObject.activeInHierarchy, pedal.name + " is not on screen");
            if (down) pedal.OnPointerDown(new PointerEventData(null));
            else pedal.OnPointerUp(new PointerEventData(null));
        }

        // Beside a car the get-in button seats the player behind the opening door, the
        // pedals drive, the HUD shows speed, gear and RPM, the handbrake stops the car and the out
        // button lets the player out at the door.
        [Fact]
        public void ACarIsEnteredDrivenAndLeft()
        {
            CityScene.Handles c = City();
            GameManager gm = c.gameManager;
            AIVehicle car = Car(0);
            VehicleControl vc = car.GetComponent<VehicleControl>();
            CarComponents cc = car.GetComponent<CarComponents>();
            bool? inCar = null;
            c.drive.inOutEvent += b => inCar = b;
            Assert.False(gm.getInVehicle.activeSelf);
            c.player.transform.position = car.transform.position + Vector3.left * 2.5f;
            Engine.Run(3);

            Click(c.getInCar);
            Engine.Run(2);
            Assert.True(c.drive.gettingIntoOut && vc.carSounds.openDoor.isPlaying);
            Assert.Same(cc.sitPoint[0], c.player.transform.parent);
            Assert.True(c.player.curState == CharState.car && car.vehicleStatus == VehicleStatus.Player && inCar == true);
            Assert.True(gm.Car_UI.activeSelf && !gm.TPS_UI.activeSelf && c.vehicleCamera.target == car.transform);
            Engine.RunFor(1f);
            Assert.True(!c.drive.gettingIntoOut && vc.carSounds.closeDoor.isPlaying);

            Pedal(c.gas, true);  // 8 m/s more each second: 16 m/s (58 km/h) in 2 s, second gear
            Engine.RunFor(2f);
            Assert.InRange(int.Parse(gm.speedText.text), 56, 59);
            Assert.True(gm.gearText.text == "2" && gm.gearText.color == Color.green);
            Assert.InRange(gm.tachometerNeedle.rectTransform.eulerAngles.z, 350f, 360f);  // ~3600 RPM
            Pedal(c.gas, false);
            Pedal(c.handbrake, true);
            Engine.RunFor(1.5f);
            Assert.True(gm.speedText.text == "0" && gm.gearText.text == "N");
            Assert.Equal(135f, gm.tachometerNeedle.rectTransform.eulerAngles.z, 2);  // idle 800 RPM
            Pedal(c.handbrake, false);

            Click(c.getOutCar);
            Engine.RunFor(1.1f);
            Assert.True(c.player.curState == CharState.normal && c.player.transform.parent == null && car.vehicleStatus == VehicleStatus.EmptyOn);
            Assert.True(Vector3.Distance(cc.doors[0].exit.position, c.player.transform.position) < 0.01f);
            Assert.True(!gm.Car_UI.activeSelf && gm.TPS_UI.activeSelf && inCar == false);
        }

        // Driving a hidden car finds it, and the base's gate (the exit trigger)
        // unlocks the car, saves and, with no ad offline, fades to the menu.
        [Fact]
        public void AHiddenCarIsFoundAndUnlockedAtTheBase()
        {
            CityScene.Handles c = City(true);
            AdsManager ads = SceneBuilder.Add<AdsManager>("Ads");
            AIVehicle car = Car(1);
            Vector3 at = car.transform.position = c.baseTr.position + Vector3.back * 40;  // parked south of the base
            SceneBuilder.Activate();

            c.drive.FastIn(DriveVehicle.Vehicle.Car, car.gameObject);
            Engine.Run(2);
            Assert.Equal("Return the car to the Base", c.playerManager.message.GetComponentInChildren<Text>().text);
            Assert.Contains(Analytics.events, e => e.name == "Found_F150");
            Assert.True(c.arrow.arrow.gameObject.activeSelf);

            Pedal(c.gas, true);
            Until(() => car.transform.position.z > at.z + 24);
            Assert.Equal(0, PlayerPrefs.GetInt("CarHave1", 0));
            c.playerManager.money = 450;
            Until(() => car.transform.position.z > at.z + 36);
            Assert.Equal(1, PlayerPrefs.GetInt("CarHave1", 0));
            Assert.Equal(450, PlayerPrefs.GetInt("money"));
            Assert.True(c.playerManager.blackPanel.gameObject.activeSelf);
            Engine.RunFor(1.5f);
            Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Engine.RunFor(0.6f);
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(ads.shownAds);  // offline: no ad before the menu
        }

        // A car driven into the lake is wrecked and the driver dies in it; one rolling in
        // while the player is getting in is wrecked with the player pulled out alive.
        [Fact]
        public void WaterWrecksACar()
        {
            CityScene.Handles c = City();
            AIVehicle first = Car(0), second = Car(2);
            Vector3 lake = c.lake.transform.position;

            c.player.transform.position = first.transform.position + Vector3.left * 2.5f;
            Engine.Run(3);
            Click(c.getInCar);
            Engine.Run(2);
            first.transform.position = lake;
            Engine.Run(2);
            Assert.True(first.dead && first.vehicleStatus == VehicleStatus.EmptyOff);
            Assert.True(!c.player.states.isDead && c.player.curState == CharState.normal && c.player.transform.parent == null);

            second.transform.position = lake + Vector3.back * 25;  // on the road, facing the lake
            c.drive.FastIn(DriveVehicle.Vehicle.Car, second.gameObject);
            Pedal(c.gas, true);
            Engine.RunFor(3f);
            Assert.True(second.dead && c.player.states.isDead);
            Assert.True(c.player.curState == CharState.normal && c.player.transform.parent == null);
            Assert.False(c.gameManager.Car_UI.activeSelf || c.gameManager.TPS_UI.activeSelf);
            Assert.Contains(Analytics.events, e => e.name == "death_in_car");
        }

        // Rules of the car: a request with no free car near is dropped, an AI-driven car is not
        // offered; the back pedal reverses (R), ShortBrake holds the car a second and LongBrake
        // until the player leaves.
        [Fact]
        public void OnlyAFreeCarIsTakenAndTheBrakesHold()
        {
            CityScene.Handles c = City();
            GameManager gm = c.gameManager;
            AIVehicle car = Car(0);
            VehicleControl vc = car.GetComponent<VehicleControl>();
            gm.GetInOut(0);
            Engine.Run(2);
            Assert.False(GameManager.driving);
            car.vehicleStatus = VehicleStatus.AI;
            c.player.transform.position = car.transform.position + Vector3.left * 2.5f;
            Engine.Run(3);
            Assert.False(gm.getInVehicle.activeSelf || c.player.curState == CharState.car);

            car.vehicleStatus = VehicleStatus.EmptyOn;
            c.drive.FastIn(DriveVehicle.Vehicle.Car, car.gameObject);
            Pedal(c.back, true);
            Engine.RunFor(1f);
            Assert.True(gm.gearText.text == "R" && gm.gearText.color == Color.red);
            Pedal(c.back, false);
            Pedal(c.gas, true);
            Engine.RunFor(2f);
            vc.ShortBrake();
            Engine.RunFor(0.9f);
            Assert.Equal(0f, car.vehicleSpeed, 1);
            Engine.RunFor(0.5f);
            Assert.True(car.vehicleSpeed > 5);
            vc.LongBrake();
            Engine.RunFor(2f);
            Assert.Equal(0f, car.vehicleSpeed, 1);
            c.drive.FastOut();
            Engine.Run(2);
            Assert.False(vc.stopCar);
        }

        // On the east road the gate opens for the car and shuts behind it, a lamp post
        // breaks, and at the road's end the map's border holds the car.
        [Fact]
        public void TheGateOpensALampPostBreaksAndTheBorderHolds()
        {
            CityScene.Handles c = City();
            AIVehicle car = Car(0);
            DestrObj lamp = c.lamp;
            Vector3 lampAt = lamp.transform.position;
            car.transform.position = new Vector3(110, 0, lampAt.z - 1);  // on the road before the gate, heading east
            car.transform.rotation = Quaternion.Euler(0, 90, 0);
            c.drive.FastIn(DriveVehicle.Vehicle.Car, car.gameObject);
            Pedal(c.gas, true);
            Until(() => car.transform.position.x > c.gate.transform.position.x);
            Assert.True(c.gate.door.GetBool("up"));
            Until(() => car.transform.position.x > lampAt.x + 1);
            Assert.False(c.gate.door.GetBool("up"));
            Assert.True(!lamp.GetComponent<Rigidbody>().isKinematic && !lamp.GetComponent<SphereCollider>().enabled && lamp.GetComponent<DestroyGameObject>().enabled);
            Assert.Contains(c.pooler.GetComponentsInChildren<ParticleSystem>(), p => p.name == "Hit(Clone)" && p.transform.position == lampAt + Vector3.up);

            car.transform.position = new Vector3(1490, 0, 0);
            Engine.RunFor(1f);
            Assert.Equal(1500f, car.transform.position.x);
        }

        // The police car's light flashes blue against red with its siren while switched on.
        [Fact]
        public void ThePoliceLightFlashes()
        {
            PoliceLight light = City().policeLight;
            AudioSource siren = light.GetComponent<AudioSource>();
            Assert.Equal(0f, light.blue.brightness);
            light.LightOnOff();
            Assert.True(siren.isPlaying);
            bool fell = false, rose = false;  // blue fades from 0.9 below 0.1 and back above 0.6
            for (int i = 0; i < 30; i++)
            {
                Engine.Frame();
                fell |= light.blue.brightness < 0.1f;
                rose |= fell && light.blue.brightness > 0.6f;
                Assert.Equal(0.7f, light.blue.brightness + light.red.brightness, 3);
            }
            Assert.True(fell && rose);
            light.LightOnOff();
            Assert.False(siren.isPlaying);
            Assert.True(light.blue.brightness == 0 && light.red.brightness == 0);
        }

        // The tank is boarded with its own button; the sticks drive it and turn the turret,
        // a press switches the launcher once, its rocket wrecks a car, and hits smoke and then wreck
        // the tank with the driver inside.
        [Fact]
        public void TheTankDrivesFiresAndIsWrecked()
        {
            CityScene.Handles c = City();
            GameManager gm = c.gameManager;
            Tank tank = c.tank;
            AIVehicle target = Car(2);
            target.transform.position = tank.transform.position + new Vector3(1, 0, 40);  // 1 m right of its aim: the turret will turn 2 degrees
            c.player.transform.position = tank.transform.position + Vector3.left * 2.5f;
            Engine.Run(3);
            Assert.False(gm.getInVehicle.activeSelf);
            Click(gm.getInTank.transform);
            Engine.RunFor(1.1f);
            Assert.Same(tank.sitPoint, c.player.transform.parent);
            Assert.True(gm.Tank_UI.activeSelf && !gm.TPS_UI.activeSelf && tank.DriveVehicle == c.drive);

            Vector3 from = tank.transform.position;
            Push(Find<SimpleJoystick>("Tank Move Joystick"), 0, 1);
            Push(gm.jskFire, 1, 0);
            Engine.RunFor(1f);
            Find<SimpleJoystick>("Tank Move Joystick").OnPointerUp(null);
            gm.jskFire.OnPointerUp(null);
            Assert.InRange((tank.transform.position - from).z, 4.9f, 5.1f);  // 5 m/s
            Assert.InRange(tank.Turret.transform.localEulerAngles.y, 1.9f, 2.1f);  // a tenth of the stick at 20 degrees/s

            SimpleButton switchGun = Find<SimpleButton>("SwitchGunTank Button"), fire = Find<SimpleButton>("FireTank Button");
            switchGun.OnPointerDown(null);  // held four frames: one switch
            Engine.Run(4);
            switchGun.OnPointerUp(null);
            Assert.True(tank.CurrentWeapon == 1 && !tank.WeaponLists[0].OnActive && tank.WeaponLists[1].OnActive);
            fire.OnPointerDown(null);
            Engine.Run(2);
            fire.OnPointerUp(null);
            Engine.RunFor(1f);
            Assert.True(target.dead);

            VehicleHit hit = tank.GetComponent<VehicleHit>();
            GameObject wreck = tank.destrBody;
            hit.HitVehicle(4000);
            hit.HitVehicle(4000);
            Assert.True(!wreck.activeSelf && tank.smokeParticle.activeSelf);  // 2000 of 10000 left
            hit.HitVehicle(4000);
            Engine.Run(1);
            Assert.True(tank == null && wreck.activeSelf && wreck.transform.parent == null);
            Assert.Same(wreck.transform, c.player.transform.parent);
            Assert.True(c.player.states.isDead && !gm.Tank_UI.activeSelf && !c.vehicleCamera.enabled && c.cameraHandler.enabled);
        }

        // The player walks up to the helicopter and gets in with the on-screen button; the
        // HUD shows the out-of-helicopter button and, as the gas pedal climbs (the handbrake holding
        // it hovering), its height above 30 on the slider and the text; the button lets the player out.
        [Fact]
        public void TheHudShowsTheHelicoptersHeight()
        {
            CityScene.Handles c = City();
            GameManager gm = c.gameManager;
            AIVehicle heli = c.helicopter;
            c.player.transform.position = heli.transform.position + Vector3.left * 10;
            Push(c.moveJoystick, 1, 0);  // walks east, to the right of the camera
            Until(() => gm.getInVehicle.activeSelf);
            c.moveJoystick.OnPointerUp(new PointerEventData(null));
            Click(c.getInCar);
            Engine.RunFor(1.1f);
            Assert.True(GameManager.helicFlying && gm.outHeli.activeSelf && !gm.outVeh.activeSelf && !gm.nitro.activeSelf);
            Pedal(c.handbrake, true);
            Pedal(c.gas, true);  // climbs 6 m/s
            Engine.RunFor(6f);
            float height = heli.transform.position.y - 30;
            Assert.InRange(height, 5.5f, 6.5f);
            Assert.Equal(height, gm.heightSlider.value, 3);
            Assert.Equal(((int)height).ToString(), gm.heightText.text);
            Pedal(c.gas, false);
            Engine.RunFor(1f);  // past the buttons' 3 s lock from getting in
            Click(gm.outHeli.transform);
            Engine.RunFor(1.1f);
            Assert.True(!GameManager.helicFlying && c.player.curState == CharState.normal && !gm.Car_UI.activeSelf);
        }
    }
}
