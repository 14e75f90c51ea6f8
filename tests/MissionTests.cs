using System.Linq;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MyTPS.Tests
{
    // The city's own missions: taxi and cargo jobs, story missions, mission enemies and the
    // shooting range.
    public class MissionTests : GameTest
    {
        const float F = 1 / 30f;
        static void Run(float seconds) { Engine.RunFor(seconds, F); }
        static readonly PointerEventData Tap = new PointerEventData(null);

        // The city with the taxi (car 1) and the van (car 2) already found.
        static CityScene.Handles City()
        {
            PlayerPrefs.SetInt("FirstPlay", 1);
            PlayerPrefs.SetInt("CarHave1", 1); PlayerPrefs.SetInt("CarHave2", 1);
            var c = CityScene.Build();
            Engine.Run(5, F);
            return c;
        }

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

        // A taxi offers the job; the passenger waits at the stop, where the action button
        // boards them, at the drop lets them out and pays; the cooldown runs on in a pause; the
        // next job reuses them.
        [Fact]
        public void ATaxiJobRunsFromOfferToPay()
        {
            var c = City();
            var mc = c.missions;
            var taxi = mc.missionTaxi.GetComponent<MissionTaxi>();
            AIVehicle car = Car(1);
            GetIn(c, car);
            Assert.Same(mc.taxiS, mc.btnStartMission.GetComponent<Image>().sprite);
            Random.InitState(2);  // a known draw, whatever the city drew before: both stops in the same zone
            Click(mc.btnStartMission.transform);
            Run(0.1f);
            Assert.Equal("Take the passenger", Message(c));
            var p = taxi.passenger.GetComponent<AIManager>();
            Near(mc.stopPlace.transform.position + mc.stopPlace.transform.right * 4, p.transform.position);
            Park(car, mc.stopPlace.transform);
            Click(mc.btnAction.transform);
            Run(6);
            Assert.Same(car.GetComponent<CarComponents>().sitPoint[1], p.transform.parent);
            Assert.False(mc.btnAction.activeSelf);
            Park(car, mc.stopPlace.transform);
            Click(mc.btnAction.transform);
            Run(3);
            Assert.Equal((int)taxi.distance, c.playerManager.money);
            Assert.True(c.playerManager.money > 0);  // even within one zone the ride has a length
            Assert.False(mc.missionTaxi.activeSelf || mc.stopPlace.activeSelf);
            Assert.True(p.transform.parent == null && p.aiState == AIStates.walkAway);

            mc.ShowStartMission(true, car);
            Assert.True(mc.timerObj.activeSelf && !mc.btnStartMission.activeSelf);
            Assert.Equal("0:16", mc.timerObj.GetComponent<Text>().text);
            Time.timeScale = 0;
            Engine.Run(17, 1);
            mc.ShowStartMission(true, car);
            Time.timeScale = 1;
            Click(mc.btnStartMission.transform);
            Run(0.1f);
            Assert.Equal(AIStates.taxi, p.aiState);
        }

        // A van's job puts a crate down and the stop beside it, clear of a taxi left on the
        // east edge of its pickup zone; the action button loads it, and at the drop pays.
        [Fact]
        public void ACargoJobRunsFromOfferToPay()
        {
            var c = City();
            var mc = c.missions;
            AIVehicle car = Car(2);
            Car(1).transform.position = CityScene.JobPick + Vector3.right * 3;
            GetIn(c, car);
            Assert.Same(mc.cargoS, mc.btnStartMission.GetComponent<Image>().sprite);
            Random.InitState(1);  // the job draws its stops from a known state, whatever the city drew before
            Click(mc.btnStartMission.transform);
            var crate = mc.missionCargo.GetComponent<MissionCargo>().cargo;
            Run(0.5f);
            Assert.True(crate != null && mc.missionInProgress);
            Near(CityScene.JobPick + new Vector3(6, 0, 0), crate.transform.position);
            Park(car, mc.stopPlace.transform);
            Click(mc.btnAction.transform);
            Assert.False(crate.activeSelf);
            Park(car, mc.stopPlace.transform);
            Click(mc.btnAction.transform);
            Run(1);
            Assert.Equal(70, c.playerManager.money);
            Assert.True(crate == null);
            Assert.Equal("Mission complete 35$", Message(c));
        }

        // Hitting the crate or the passenger's death fails the job: a 30 s cooldown, no pay.
        [Fact]
        public void AJobFailsWhenTheCrateIsHitOrThePassengerDies()
        {
            var c = City();
            var mc = c.missions;
            AIVehicle van = Car(2), taxi = Car(1);
            GetIn(c, van);
            Click(mc.btnStartMission.transform);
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
            Click(mc.btnStartMission.transform);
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
            AIVehicle car = Car(1);
            GetIn(c, car);
            Click(mc.btnStartMission.transform);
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

        // Walking into a mission types its dialogue: a touch shows the rest of the line, one
        // too soon is ignored, the next turns to the ringing page, the last closes it 0.5 s on; the
        // mission is paid. A car stopping (not moving) in the other lets the player out, saves and
        // types its line once; the mission is refused: the save is reloaded.
        [Fact]
        public void AStoryMissionRunsThroughItsDialogueToSuccessAndToRefusal()
        {
            var c = City();
            var pm = c.playerManager;
            var ds = c.dialoge;
            Button touch = ds.dialogeUI.GetComponent<Button>();
            Assert.False(ds.dialogeUI.gameObject.activeSelf);
            c.player.transform.position = c.walkMission.transform.position;
            Run(0.6f);
            Assert.Equal("Mike", ds.nameNPS.text);
            Assert.StartsWith("    I", ds.textDialoge.text);
            Click(touch);
            Click(touch);
            Assert.Equal("    " + c.walkMission.dialoge.pages[0].text, ds.textDialoge.text);
            Assert.True(ds.arrow.activeSelf);
            Run(0.1f);
            Click(touch);
            Assert.Equal("Boss", ds.nameNPS.text);
            Assert.Same(c.walkMission.dialoge.portraits[1], ds.portrait.sprite);
            Assert.True(ds.dialogeUI.GetCurrentAnimatorStateInfo(0).IsName("Ding"));
            Run(2);
            Assert.Equal("    " + c.walkMission.dialoge.pages[1].text, ds.textDialoge.text);
            Click(touch);
            Assert.True(ds.dialogeUI.GetCurrentAnimatorStateInfo(0).IsName("Down"));
            Run(0.4f);
            Assert.True(ds.dialogeUI.gameObject.activeSelf);
            Run(0.2f);
            Assert.False(ds.dialogeUI.gameObject.activeSelf);
            pm.MissionSuccess(500, 1, null, null, false);
            Run(8);
            Assert.Equal(500, pm.money);
            Assert.Equal(500, PlayerPrefs.GetInt("money"));

            AIVehicle car = c.Car();
            GetIn(c, car);
            car.transform.position = c.carMission.transform.position;
            car.rb.velocity = car.transform.forward * 6;
            Engine.Run(2, F);
            Assert.Equal(CharState.car, c.player.curState);
            Run(0.5f);
            Assert.Equal(CharState.normal, c.player.curState);
            Near(c.player.transform.position, c.carMission.GetComponent<Collider>().ClosestPoint(c.player.transform.position));  // out inside the trigger
            Assert.Equal(500, PlayerPrefs.GetInt("M_money"));
            pm.TakeMoney(-300);
            Run(2);
            Assert.Equal("    " + c.carMission.dialoge.pages[0].text, ds.textDialoge.text);
            Click(touch);
            Run(0.6f);
            pm.RefuseMission();
            Run(3);
            Assert.Equal(500, pm.money);

            // A dialogue left without an end event closes all the same.
            c.carMission.dialoge.endDial = null;
            ds.StartDialoge(c.carMission.dialoge);
            Run(2);
            Click(touch);
            Run(0.6f);
            Assert.False(ds.dialogeUI.gameObject.activeSelf);
        }

        // The final panel types; a touch after 0.3 s shows it all, one 0.3 s later closes.
        [Fact]
        public void FinalPanelTypesShowsAllOnFirstTouchAndClosesOnSecond()
        {
            var c = City();
            FinalPanel fp = c.finalPanel;
            GameObject panel = fp.transform.parent.gameObject;
            panel.SetActive(true);
            fp.OnPointerClick(Tap);
            Run(0.25f);
            Assert.InRange(fp.text.text.Length, 5, 19);
            Run(0.1f);
            fp.OnPointerClick(Tap);
            string all = fp.text.text;
            Assert.EndsWith("see you soon.", all);
            Run(0.35f);
            Assert.Equal(all, fp.text.text);
            fp.OnPointerClick(Tap);
            Assert.False(panel.activeSelf);
        }

        // The enemy (with its IKExample) spawned at its post without its agent, listening for the
        // player's death; the cover hides the player, out of it the enemy shoots, and dies to
        // the player's fire.
        [Fact]
        public void AMissionEnemySeesThePlayerShootsAndDies()
        {
            var c = City();
            var e = Object.FindObjectsOfType<MissionEnemy>().Single().GetComponent<AIManager>();
            Vector3 post = c.enemySpawn.transform.position;
            Assert.Equal(new[] { post.x, post.z }, new[] { e.transform.position.x, e.transform.position.z });
            Assert.False(e.navAgent.enabled);  // InitMission without an agent
            Assert.Contains(c.player.deathEvent.GetInvocationList(), d => d.Target == (object)e);
            c.playerManager.TakeWeapon(1, 3);
            Engine.Run(1, F);
            c.weaponButtons.First(b => b.weaponID == 1).Click();
            c.player.transform.position = post + new Vector3(-6, 0, -12);
            Run(1.5f);
            Assert.True(e.target == null && !e.fear);
            c.player.transform.position = post + new Vector3(0, 0, -12);
            Run(1);
            Assert.Equal(AIStates.shoot, e.aiState);
            Assert.Same(c.player.transform, e.target);
            c.fire.OnPointerDown(Tap);
            Run(2);
            c.fire.OnPointerUp(Tap);
            Assert.True(e.GetComponent<StatesManager>().states.isDead);
            Assert.InRange(c.player.curHealth, 1, 99);
        }

        // The range's targets stand raised; a shot folds one with its sound until gone;
        // the other slides, waits out its time and folds silently.
        [Fact]
        public void ARaisedTargetIsShotDown()
        {
            var c = City();
            TargetAI t = c.targets[0], s = c.targets[1];
            Vector3 slid = s.transform.position + Vector3.right;
            c.player.transform.position = t.transform.position + new Vector3(-0.5f, -1.6f, -12);
            Run(0.6f);
            Assert.Equal(0, t.transform.localEulerAngles.z, 3);
            c.playerManager.TakeWeapon(1, 3);
            Engine.Run(1, F);
            c.weaponButtons.First(b => b.weaponID == 1).Click();
            Run(0.1f);
            c.fire.OnPointerDown(Tap);
            Run(0.3f);
            c.fire.OnPointerUp(Tap);
            Assert.True(t.GetComponent<AudioSource>().isPlaying && !t.GetComponent<Collider>().enabled);
            Run(0.5f);
            Assert.True(t == null);
            Near(slid, s.transform.position, 0.1f);
            Assert.True(s.GetComponent<Collider>().enabled);
            Run(10.2f - Time.time);  // risen, slid and its 9 s out
            Assert.False(s.GetComponent<Collider>().enabled || s.GetComponent<AudioSource>().isPlaying);
        }
    }
}
