using System.Linq;
using EventSystem = MyTPS.Events.EventSystem;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MyTPS.Tests
{
    // Jobs 17 to 19: taxi and cargo jobs, story missions, mission enemies and targets.
    public class MissionTests : GameTest
    {
        const float F = 1 / 30f;
        static void Run(float seconds) { Engine.RunFor(seconds, F); }
        static readonly Vector3 Pick = new Vector3(-20, 0, -30), Drop = new Vector3(-20, 0, -100);

        static Transform Zones(Transform parent, params Vector3[] at)
        {
            Transform c = SceneBuilder.Obj("Zones", parent).transform;
            foreach (Vector3 p in at)
            {
                var z = SceneBuilder.Add<BoxCollider>("Zone", c);
                z.isTrigger = true; z.size = new Vector3(0.01f, 1, 0.01f); z.transform.position = p;
            }
            return c;
        }

        // The city with its jobs under MissionController: pickup and drop zones 70 apart, the stop
        // place with two sensors, the passenger, the crate; car 1 is a taxi, car 2 a van.
        static CityScene.Handles City()
        {
            PlayerPrefs.SetInt("FirstPlay", 1);
            PlayerPrefs.SetInt("CarHave1", 1); PlayerPrefs.SetInt("CarHave2", 1);
            var c = CityScene.Build();
            c.carPrefabs[1].GetComponent<AIVehicle>().vehicleType = VehicleType.Taxi;
            c.carPrefabs[2].GetComponent<AIVehicle>().vehicleType = VehicleType.Cargo;
            var mc = c.missions;
            GameObject stop = mc.stopPlace;
            stop.AddComponent<StopPlace>();
            foreach (float z in new[] { -1.5f, 1.5f })
            {
                var s = SceneBuilder.Add<BoxCollider>("Sensor", stop.transform);
                s.isTrigger = true; s.size = new Vector3(0.5f, 3, 0.5f); s.center = new Vector3(0, 0, z);
                s.gameObject.AddComponent<TriggerPlace>();
            }
            var taxi = mc.missionTaxi.AddComponent<MissionTaxi>();
            taxi.stopPlace = stop;
            taxi.containerCarGetPoints = Zones(taxi.transform, Pick, Drop);
            taxi.passenger = CityScene.Character<AIManager>("Passenger", c.resources, false).gameObject;
            taxi.passenger.transform.position = Pick + new Vector3(-4, 0, 0);
            var cargo = mc.missionCargo.AddComponent<MissionCargo>();
            cargo.stopPlace = stop;
            cargo.containerCarGetPoints = Zones(cargo.transform, Pick + Vector3.up / 2);
            cargo.containerCarSetPoints = Zones(cargo.transform, Drop + Vector3.up / 2);
            cargo.passengerGetPoint = SceneBuilder.Obj("Crate Point", cargo.transform).transform;
            cargo.passengerGetPoint.position = Pick + new Vector3(4, 2, 0);
            var crate = SceneBuilder.Prefab("Crate");
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<Box>().crash = AudioClip.Create("Crash", 22050, 1, 44100, false);
            cargo.cargoPrefabs = new[] { crate };
            SceneBuilder.Activate();
            Engine.Run(5, F);
            return c;
        }

        static AIVehicle Car(VehicleType type) { return Object.FindObjectsOfType<AIVehicle>().First(a => a.vehicleType == type); }
        static string Message(CityScene.Handles c) { return c.playerManager.message.GetComponentInChildren<Text>(true).text; }

        // The player walks up to the car and taps the get-in button.
        static void GetIn(CityScene.Handles c, AIVehicle car)
        {
            c.player.transform.position = car.transform.position + Vector3.left * 2.5f;
            Run(0.1f);
            Click(c.getInCar);
            Run(1.5f);
        }

        // The out button, the car buttons' 3-second lock passed before and after.
        static void GetOut(CityScene.Handles c)
        {
            Run(1.6f);
            Click(c.getOutCar);
            Run(3.1f);
        }

        // The car pulls up in the stop place, or shifted along it.
        static void Park(AIVehicle car, Transform at, float shift = 0)
        {
            car.transform.position = new Vector3(at.position.x, 0, at.position.z) + at.forward * shift;
            car.transform.rotation = at.rotation;
            Run(0.1f);
        }

        // Job 17: a taxi offers the job; at the stop the action button boards the passenger, at the
        // drop lets them out and pays; the cooldown runs on in a pause; the next job reuses them.
        [Fact]
        public void ATaxiJobRunsFromOfferToPay()
        {
            var c = City();
            var mc = c.missions;
            var taxi = mc.missionTaxi.GetComponent<MissionTaxi>();
            AIVehicle car = Car(VehicleType.Taxi);
            GetIn(c, car);
            Assert.True(mc.btnStartMission.activeSelf && mc.btnStartMission.GetComponent<Image>().sprite == mc.taxiS);
            mc.StartMission();
            Run(0.1f);
            Assert.Equal("Take the passenger", Message(c));
            Park(car, mc.stopPlace.transform);
            mc.OnBtnAction();
            var p = taxi.passenger.GetComponent<AIManager>();
            Run(6);
            Assert.Same(car.GetComponent<CarComponents>().sitPoint[1], p.transform.parent);
            Assert.False(mc.btnAction.activeSelf);
            Park(car, mc.stopPlace.transform);
            mc.OnBtnAction();
            Run(3);
            Assert.Equal((int)taxi.distance, c.playerManager.money);
            Assert.False(mc.missionTaxi.activeSelf || mc.stopPlace.activeSelf);
            Assert.True(p.transform.parent == null && p.aiState == AIStates.walkAway);

            mc.ShowStartMission(true, car);
            Assert.True(mc.timerObj.activeSelf && !mc.btnStartMission.activeSelf);
            Assert.Equal("0:16", mc.timerObj.GetComponent<Text>().text);
            Time.timeScale = 0;
            Engine.Run(17, 1);
            mc.ShowStartMission(true, car);
            Assert.True(mc.btnStartMission.activeSelf);
            Time.timeScale = 1;
            mc.StartMission();
            Run(0.1f);
            Assert.Equal(AIStates.taxi, p.aiState);
        }

        // Job 17: a van's job puts a crate down and the stop beside it; the action button loads it,
        // and at the drop pays.
        [Fact]
        public void ACargoJobRunsFromOfferToPay()
        {
            var c = City();
            var mc = c.missions;
            AIVehicle car = Car(VehicleType.Cargo);
            GetIn(c, car);
            Assert.Same(mc.cargoS, mc.btnStartMission.GetComponent<Image>().sprite);
            mc.StartMission();
            var crate = mc.missionCargo.GetComponent<MissionCargo>().cargo;
            Assert.True(Vector3.Distance(crate.transform.position, Pick + new Vector3(4, 0, 0)) < 0.01f);
            Park(car, mc.stopPlace.transform);
            mc.OnBtnAction();
            Assert.False(crate.activeSelf);
            Park(car, mc.stopPlace.transform);
            mc.OnBtnAction();
            Run(1);
            Assert.Equal(70, c.playerManager.money);
            Assert.True(crate == null);
            Assert.Equal("Mission complete 35$", Message(c));
        }

        // Job 17: hitting the crate or the passenger's death fails the job: a 30 s cooldown, no pay.
        [Fact]
        public void AJobFailsWhenTheCrateIsHitOrThePassengerDies()
        {
            var c = City();
            var mc = c.missions;
            AIVehicle van = Car(VehicleType.Cargo), taxi = Car(VehicleType.Taxi);
            GetIn(c, van);
            mc.StartMission();
            var crate = mc.missionCargo.GetComponent<MissionCargo>().cargo;
            van.transform.position = crate.transform.position + Vector3.right * 1.2f;
            Run(1);
            Assert.True(crate == null && !mc.missionInProgress && !mc.missionCargo.activeSelf);
            Assert.Equal("Mission canceled", Message(c));
            mc.ShowStartMission(true, van);
            Assert.Equal("0:29", mc.timerObj.GetComponent<Text>().text);

            Time.timeScale = 0;
            Engine.Run(30, 1);
            Time.timeScale = 1;
            GetOut(c);
            GetIn(c, taxi);
            mc.StartMission();
            Run(0.5f);
            mc.missionTaxi.GetComponent<MissionTaxi>().passenger.GetComponent<StatesManager>().ExplosionHit(999, false);
            Run(1);
            Assert.False(mc.missionInProgress || mc.missionTaxi.activeSelf);
            mc.ShowStartMission(true, taxi);
            Assert.Equal("0:29", mc.timerObj.GetComponent<Text>().text);
        }

        // The stop counts the car in while every sensor holds it; leaving the car cancels the job
        // without a cooldown and the passenger walks off.
        [Fact]
        public void StopsAndLeavingTheCar()
        {
            var c = City();
            var mc = c.missions;
            AIVehicle car = Car(VehicleType.Taxi);
            GetIn(c, car);
            mc.StartMission();
            Park(car, mc.stopPlace.transform, 3);
            Assert.False(mc.btnAction.activeSelf);
            Park(car, mc.stopPlace.transform);
            Assert.True(mc.btnAction.activeSelf);
            Park(car, mc.stopPlace.transform, 3);
            Assert.False(mc.btnAction.activeSelf);

            GetOut(c);
            Assert.False(mc.missionInProgress || mc.missionTaxi.activeSelf || mc.stopPlace.activeSelf);
            Assert.Equal(AIStates.walkAway, mc.missionTaxi.GetComponent<MissionTaxi>().passenger.GetComponent<AIManager>().aiState);
            GetIn(c, car);
            Assert.True(mc.btnStartMission.activeSelf);
        }

        // The scene's end event: nothing (0), pay the mission (1) or refuse it (2).
        class EndEvent : EventSystem
        {
            public int n, act;
            public override void Something()
            {
                n++;
                if (act == 1) PlayerManager.inst.MissionSuccess(500, 1, null, null, false);
                if (act == 2) PlayerManager.inst.RefuseMission();
            }
        }

        static Dialoge Dial(EventSystem end, params (string text, bool anim)[] pages)
        {
            var d = ScriptableObject.CreateInstance<Dialoge>();
            d.portraits.AddRange(SceneBuilder.Many<Sprite>(2, "Face", null));
            foreach (var p in pages) d.pages.Add(new Dialoge.Page { text = p.text, anim = p.anim, nameNPS = p.text, idSprite = d.pages.Count % 2 });
            d.endDial = end;
            return d;
        }

        static DialogeSystem DialogeUI(Transform parent)
        {
            var ds = SceneBuilder.Wire(SceneBuilder.Add<DialogeSystem>("Dialoge", parent));
            SceneBuilder.Inactive(ds.dialogeUI.gameObject);
            return ds;
        }

        // Job 18: walking into a mission starts its dialogue, whose end pays; a car stopping (not
        // moving) in one lets the player out, saves and starts it, whose end refuses: save reloaded.
        [Fact]
        public void AStoryMissionRunsThroughItsDialogueToSuccessAndToRefusal()
        {
            var c = City();
            var pm = c.playerManager;
            var ds = DialogeUI(pm.groupUI.transform);
            var end = ScriptableObject.CreateInstance<EndEvent>();
            end.act = 1;
            var m = SceneBuilder.Add<BoxCollider>("Mission", null);
            m.isTrigger = true; m.size = new Vector3(2.4f, 3, 5); m.transform.position = new Vector3(-10, 0, -20);
            var mission = m.gameObject.AddComponent<Mission>();
            mission.dialoge = Dial(end, ("Bring me the car", false));
            SceneBuilder.Activate();

            c.player.transform.position = m.transform.position;
            Run(0.7f);
            Assert.Equal("Bring me the car", ds.nameNPS.text);
            ds.TouchScreen();
            Run(0.2f);
            ds.TouchScreen();
            Run(8);
            Assert.Equal(1, end.n);
            Assert.Equal(500, pm.money);
            Assert.Equal(500, PlayerPrefs.GetInt("money"));

            end.act = 2;
            mission.inCar = true;
            GetIn(c, Car(VehicleType.Taxi));
            var car = c.player.transform.root.GetComponent<AIVehicle>();
            car.transform.position = m.transform.position;
            car.rb.velocity = car.transform.forward * 6;
            Engine.Run(2, F);
            Assert.Equal(CharState.car, c.player.curState);
            Run(0.5f);
            Assert.Equal(CharState.normal, c.player.curState);
            Assert.Equal(500, PlayerPrefs.GetInt("M_money"));
            pm.TakeMoney(-300);
            Run(2);
            ds.TouchScreen();
            Run(3);
            Assert.Equal(2, end.n);
            Assert.Equal(500, pm.money);
        }

        // A touch shows the rest of the line, one too soon is ignored, the next turns the page (a
        // ringing one first); the last closes it and runs the end event 0.5 s later.
        [Fact]
        public void DialogueTypesFinishesTurnsPagesAndEnds()
        {
            var am = SceneBuilder.Wire(SceneBuilder.Add<AudioManager>("Audio"));
            am.clicks = am.musicClips = SceneBuilder.Many<AudioClip>(2, "Click", am.transform);
            var ds = DialogeUI(null);
            SceneBuilder.Activate();
            var end = ScriptableObject.CreateInstance<EndEvent>();
            var d = Dial(end, ("Hello there", false), ("Call me", true));
            ds.StartDialoge(d);
            Engine.RunFor(0.6f);
            Assert.Equal("    He", ds.textDialoge.text);
            ds.TouchScreen();
            ds.TouchScreen();
            Assert.Equal("    Hello there", ds.textDialoge.text);
            Assert.True(ds.arrow.activeSelf);
            Engine.RunFor(0.1f);
            ds.TouchScreen();
            Assert.Equal("Call me", ds.nameNPS.text);
            Assert.Same(d.portraits[1], ds.portrait.sprite);
            Assert.True(ds.dialogeUI.GetCurrentAnimatorStateInfo(0).IsName("Ding"));
            Engine.RunFor(1.5f);
            Assert.Equal("    Call me", ds.textDialoge.text);
            ds.TouchScreen();
            Assert.True(ds.dialogeUI.GetCurrentAnimatorStateInfo(0).IsName("Down"));
            Engine.RunFor(0.4f);
            Assert.Equal(0, end.n);
            Engine.RunFor(0.2f);
            Assert.True(end.n == 1 && !ds.dialogeUI.gameObject.activeSelf);
        }

        // Job 18: the final panel types; a touch after 0.3 s shows it all, one 0.3 s later closes.
        [Fact]
        public void FinalPanelTypesShowsAllOnFirstTouchAndClosesOnSecond()
        {
            GameObject panel = SceneBuilder.Obj("Final");
            var fp = SceneBuilder.Wire(SceneBuilder.Add<FinalPanel>("Text", panel.transform));
            SceneBuilder.Activate();
            var tap = new PointerEventData(null);
            fp.OnPointerClick(tap);
            Engine.RunFor(0.25f);
            Assert.InRange(fp.text.text.Length, 5, 19);
            Engine.RunFor(0.1f);
            fp.OnPointerClick(tap);
            string all = fp.text.text;
            Assert.EndsWith("see you soon.", all);
            Engine.RunFor(0.35f);
            Assert.Equal(all, fp.text.text);
            fp.OnPointerClick(tap);
            Assert.False(panel.activeSelf);
        }

        // Jobs 19 and 29 (IKExample): IKExample spawns the enemy at its place and starts it without
        // its agent, listening for the player's death; a wall hides the player, once gone it shoots.
        [Fact]
        public void AMissionEnemySeesThePlayerAndShoots()
        {
            var c = City();
            GameObject pref = CityScene.Character<AIManager>("Enemy", c.resources).gameObject;
            var ai = pref.GetComponent<AIManager>();
            ai.shootDistanceNormal = 20; ai.hashWeapon = 1;
            var me = pref.AddComponent<MissionEnemy>();
            me.viewRadius = 25; me.viewAngle = 90; me.delayFOV = 0.5f;
            var ik = SceneBuilder.Add<IKExample>("Enemy Spawn");
            ik.pref = pref;
            ik.transform.position = c.player.transform.position + new Vector3(0, 0, -14);
            var wall = SceneBuilder.Add<BoxCollider>("Wall");
            wall.transform.position = c.player.transform.position + new Vector3(0, 1, -7);
            wall.size = new Vector3(4, 4, 0.5f);
            SceneBuilder.Activate();
            Run(1.5f);
            var e = Object.FindObjectsOfType<MissionEnemy>().Single().GetComponent<AIManager>();
            Assert.Equal(new[] { ik.transform.position.x, ik.transform.position.z }, new[] { e.transform.position.x, e.transform.position.z });
            Assert.False(e.navAgent.enabled);  // InitMission without an agent
            Assert.Contains(c.player.deathEvent.GetInvocationList(), d => d.Target == (object)e);
            Assert.True(e.target == null && !e.fear);
            Object.Destroy(wall.gameObject);
            Run(3);
            Assert.Equal(AIStates.shoot, e.aiState);
            Assert.Same(c.player.transform, e.target);
            Assert.True(c.player.curHealth < 100);
        }

        static TargetAI Target(Vector3 at)
        {
            var t = SceneBuilder.Obj("Target");
            t.transform.position = at;
            t.AddComponent<MeshCollider>();
            t.AddComponent<AudioSource>().clip = AudioClip.Create("Ding", 22050, 1, 44100, false);
            SceneBuilder.Activate();
            return t.AddComponent<TargetAI>();
        }

        // Job 19: targets rise; a shot folds one with its sound until gone; another slides, waits
        // out its time and folds silently.
        [Fact]
        public void ATargetIsRaisedAndShotDown()
        {
            var c = City();
            var t = Target(c.player.transform.position + new Vector3(0.5f, 1.6f, 12));
            var s = Target(c.player.transform.position + new Vector3(6, 1.6f, 12));
            t.Init(0, Vector3.zero, 10);
            s.Init(2, Vector3.right, 1.5f);
            Run(0.6f);
            Assert.Equal(0, t.transform.localEulerAngles.z, 3);
            c.playerManager.TakeWeapon(1, 3);
            Engine.Run(1, F);
            c.weaponButtons.First(b => b.weaponID == 1).Click();
            Run(0.1f);
            c.fire.OnPointerDown(new PointerEventData(null));
            Run(0.3f);
            c.fire.OnPointerUp(new PointerEventData(null));
            Assert.True(t.GetComponent<AudioSource>().isPlaying && !t.GetComponent<Collider>().enabled);
            Run(0.5f);
            Assert.True(t == null);
            Assert.InRange(s.transform.position.x - c.player.transform.position.x, 6.9f, 6.95f);
            Assert.True(s.GetComponent<Collider>().enabled);
            Run(1.2f);
            Assert.False(s.GetComponent<Collider>().enabled || s.GetComponent<AudioSource>().isPlaying);
        }
    }
}
