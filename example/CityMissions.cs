using UnityEngine;
using UnityEngine.UI;
using MyTPS.Events;

namespace MyTPS.Example
{
    // The city scene's missions, west and south-west of the city: the taxi and cargo jobs under
    // MissionController, the story missions with their dialogue and the final panel, a mission
    // enemy and the shooting range.
    public static partial class CityScene
    {
        public partial class Handles
        {
            public DialogeSystem dialoge;
            public Mission walkMission, carMission;
            public FinalPanel finalPanel;
            public IKExample enemySpawn;
            public TargetAI[] targets;
        }

        // The jobs' pickup and drop, 70 apart, on a north-south street 30 east of another.
        public static readonly Vector3 JobPick = new Vector3(-110, 0, -30), JobDrop = new Vector3(-110, 0, -100);

        static void Missions(Handles h, Transform city, Transform canvas, Transform group)
        {
            // Taxi and cargo: car 1 is a taxi, car 2 a van; the stop place with its two sensors and
            // the passenger's place beside it, the jobs' zones, the passenger and the crate.
            MissionController mc = h.missions;
            h.carPrefabs[1].GetComponent<AIVehicle>().vehicleType = VehicleType.Taxi;
            h.carPrefabs[2].GetComponent<AIVehicle>().vehicleType = VehicleType.Cargo;
            mc.btnStartMission.GetComponent<Button>().onClick.AddListener(mc.StartMission);
            mc.btnAction.GetComponent<Button>().onClick.AddListener(mc.OnBtnAction);
            mc.stopPlace = SceneBuilder.Inactive(SceneBuilder.Obj("Stop Place", mc.transform));
            mc.stopPlace.AddComponent<StopPlace>();
            foreach (float z in new[] { -1.5f, 1.5f })
            {
                Box(SceneBuilder.Add<TriggerPlace>("Sensor", mc.stopPlace.transform).gameObject, new Vector3(0, 0, z), new Vector3(0.5f, 3, 0.5f), true);
            }
            MissionTaxi taxi = SceneBuilder.Inactive(SceneBuilder.Obj("Mission Taxi", mc.transform)).AddComponent<MissionTaxi>();
            mc.missionTaxi = taxi.gameObject;
            taxi.stopPlace = mc.stopPlace;
            // A taxi stops anywhere along four 30 m stretches of the two streets, so every ride has a length.
            taxi.containerCarGetPoints = Zones("Taxi Zones", taxi.transform, new Vector3(6, 1, 30), JobPick, JobDrop, JobPick + Vector3.left * 30, JobDrop + Vector3.left * 30);
            taxi.passengerGetPoint = Point("Passenger Point", mc.stopPlace.transform, new Vector3(4, 0, 0), 0);
            taxi.passenger = Character<AIManager>("Passenger", h.resources, false).gameObject;
            taxi.passenger.transform.position = JobPick + new Vector3(4, 0, 4);
            MissionCargo cargo = SceneBuilder.Inactive(SceneBuilder.Obj("Mission Cargo", mc.transform)).AddComponent<MissionCargo>();
            mc.missionCargo = cargo.gameObject;
            cargo.stopPlace = mc.stopPlace;
            cargo.containerCarGetPoints = Zones("Cargo Get Zones", cargo.transform, new Vector3(0.01f, 1, 0.01f), JobPick + Vector3.up / 2);
            cargo.containerCarSetPoints = Zones("Cargo Set Zones", cargo.transform, new Vector3(0.01f, 1, 0.01f), JobDrop + Vector3.up / 2);
            // The crate stands off the street, 6 east of the van's stop: a taxi (2 wide) left on the
            // east edge of its pickup zone reaches x -106, 1.5 short of the crate's side.
            cargo.passengerGetPoint = Point("Crate Point", cargo.transform, JobPick + new Vector3(6, 2, 0), 0);
            GameObject crate = SceneBuilder.Prefab("Crate");
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<Box>().crash = AudioClip.Create("Crash", 22050, 1, 44100, false);
            cargo.cargoPrefabs = new[] { crate };
            GameObject broken = SceneBuilder.Prefab("Box");
            broken.AddComponent<ParticleSystem>();
            h.pooler.pools.Add(new Pool { prefab = broken, tag = "Box", exampleSize = 2 });

            // The dialogue over the HUD: its UI off until a dialogue starts, a touch anywhere on it
            // goes on.
            DialogeSystem ds = h.dialoge = SceneBuilder.Add<DialogeSystem>("Dialoge System", canvas);
            GameObject ui = SceneBuilder.Inactive(SceneBuilder.Obj("Dialoge UI", ds.transform, true));
            ds.dialogeUI = ui.AddComponent<Animator>();
            ui.AddComponent<Image>();
            ui.AddComponent<Button>().onClick.AddListener(ds.TouchScreen);
            ds.portrait = SceneBuilder.Add<Image>("Portrait", ui.transform);
            ds.nameNPS = SceneBuilder.Text("Name", ui.transform);
            ds.textDialoge = SceneBuilder.Text("Line", ui.transform);
            ds.arrow = SceneBuilder.Inactive(SceneBuilder.Obj("Arrow", ui.transform, true));
            ds.ringPhone = AudioClip.Create("Ring", 44100, 1, 44100, false);

            // The story missions, listed in GameManager.points: one walked into, one driven into.
            var faces = SceneBuilder.Many<Sprite>(2, "Face ", null);
            h.walkMission = StoryMission("Mission Walk", city, new Vector3(-80, 0, -20), new Vector3(3, 3, 3), faces, ScriptableObject.CreateInstance<EndDialoge_0>(),
                ("Mike", "I have a job for you.", false), ("Boss", "Bring me a car.", true));
            h.carMission = StoryMission("Mission Car", city, new Vector3(-90, 0, -60), new Vector3(8, 3, 8), faces, ScriptableObject.CreateInstance<EndDialoge_2>(),
                ("Mike", "Leave the car here.", false));
            h.carMission.inCar = true;
            h.gameManager.points = new[] { h.walkMission.gameObject, h.carMission.gameObject };

            // The story's final panel, shown at its end: a touch on the text goes on.
            GameObject final = SceneBuilder.Inactive(SceneBuilder.Obj("Final Panel", canvas, true));
            final.AddComponent<Image>();
            h.finalPanel = SceneBuilder.Add<FinalPanel>("Final Text", final.transform);
            h.finalPanel.text = h.finalPanel.gameObject.AddComponent<Text>();

            // A mission enemy spawned at its post, facing south, a cover wall before it.
            GameObject enemy = Character<AIManager>("Mission Enemy", h.resources).gameObject;
            AIManager ai = enemy.GetComponent<AIManager>();
            ai.shootDistanceNormal = 20; ai.hashWeapon = 1;
            MissionEnemy me = enemy.AddComponent<MissionEnemy>();
            me.viewRadius = 25; me.viewAngle = 90; me.delayFOV = 0.5f;
            h.enemySpawn = Point("Enemy Spawn", city, new Vector3(-100, 0, -180), 180).gameObject.AddComponent<IKExample>();
            h.enemySpawn.pref = enemy;
            Block("Cover", city, new Vector3(-104, 2, -186), new Vector3(4, 4, 0.5f));

            // The shooting range: a standing target and a sliding one, raised as the scene starts.
            h.targets = new[] { Target(city, new Vector3(-120, 1.6f, -200), 0, Vector3.zero, 600), Target(city, new Vector3(-126, 1.6f, -200), 2, Vector3.right, 9) };
        }

        // A container of the jobs' zones: areas of the given size the stop place is put in.
        static Transform Zones(string name, Transform parent, Vector3 size, params Vector3[] at)
        {
            Transform c = SceneBuilder.Obj(name, parent).transform;
            foreach (Vector3 p in at)
            {
                Box(SceneBuilder.Obj("Zone", c), Vector3.zero, size, true).transform.position = p;
            }
            return c;
        }

        static Mission StoryMission(string name, Transform parent, Vector3 at, Vector3 size, Sprite[] faces, EventSystem end, params (string who, string text, bool ring)[] pages)
        {
            Mission m = SceneBuilder.Add<Mission>(name, parent);
            m.transform.position = at;
            Box(m.gameObject, Vector3.up * size.y / 2, size, true);
            m.dialoge = ScriptableObject.CreateInstance<Dialoge>();
            m.dialoge.portraits.AddRange(faces);
            foreach (var p in pages) m.dialoge.pages.Add(new Dialoge.Page { nameNPS = p.who, text = p.text, anim = p.ring, idSprite = m.dialoge.pages.Count % 2 });
            m.dialoge.endDial = m.endDial = end;
            return m;
        }

        static TargetAI Target(Transform parent, Vector3 at, float speed, Vector3 slide, float time)
        {
            GameObject t = SceneBuilder.Obj("Target", parent);
            t.transform.position = at;
            t.AddComponent<MeshCollider>();
            t.AddComponent<AudioSource>().clip = AudioClip.Create("Ding", 22050, 1, 44100, false);
            TargetAI ai = t.AddComponent<TargetAI>();
            ai.Init(speed, slide, time);
            return ai;
        }
    }
}
