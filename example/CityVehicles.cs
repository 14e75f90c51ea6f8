using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyTPS.Example
{
    // The city scene's vehicles and their world: the car HUD's pedals; east of the city the road
    // (z 0, from x 100) with its gate and lamp posts, the lake beside it, the tank, the police car
    // and the helicopter by the intro road; the land out to the map's border and the border's triggers.
    public static partial class CityScene
    {
        public partial class Handles
        {
            public EventTrigger gas, back, handbrake;
            public Tank tank;
            public AIVehicle helicopter;
            public Water lake;
            public TriggerGate gate;
            public DestrObj lamp;
            public PoliceLight policeLight;
        }

        static void Vehicles(Handles h, Transform city, Transform canvas, Transform group)
        {
            // The pedals: pressed and released, they set GameManager's input for the car and the helicopter.
            GameManager gm = h.gameManager;
            Transform carUI = gm.Car_UI.transform;
            h.gas = Pedal(SceneBuilder.Add<Image>("Gas", carUI).gameObject, b => gm.VehicleAccelForward(b ? 1 : 0));
            h.back = Pedal(SceneBuilder.Add<Image>("Back", carUI).gameObject, b => gm.VehicleAccelBack(b ? 1 : 0));
            Pedal(SceneBuilder.Add<Image>("Left", carUI).gameObject, b => gm.VehicleSteer(b ? -1 : 0));
            Pedal(SceneBuilder.Add<Image>("Right", carUI).gameObject, b => gm.VehicleSteer(b ? 1 : 0));
            h.handbrake = Pedal(SceneBuilder.Add<Image>("Handbrake", carUI).gameObject, gm.VehicleHandBrake);
            Pedal(gm.nitro, gm.VehicleShift);

            // The land around the city out to the border: MapBlock holds x in -2000..1500 and z in
            // -1500..650, its triggers lie just past those lines.
            Block("Land", city, new Vector3(-250, -0.5f, -425), new Vector3(3580, 1, 2230));
            Vector3[] border = { new Vector3(1520, 0, -425), new Vector3(-2020, 0, -425), new Vector3(-250, 0, 670), new Vector3(-250, 0, -1520) };
            for (int i = 0; i < border.Length; i++)
                Trigger<MapBlock>("Border " + i, city, border[i], i < 2 ? new Vector3(40, 400, 2230) : new Vector3(3580, 400, 40)).X = i < 2;

            // The east road: its gate opens for a car or the player, lamp posts stand along its north side.
            h.gate = Trigger<TriggerGate>("Gate", city, new Vector3(130, 2, 0), new Vector3(2, 4, 20));
            h.gate.door = SceneBuilder.Add<Animator>("Gate Door", h.gate.transform);
            for (int x = 150; x <= 250; x += 50)
            {
                DestrObj lamp = SceneBuilder.Add<DestrObj>("Lamp Post", city);
                lamp.transform.position = new Vector3(x, 0, 9);
                lamp.obj = "Hit";
                lamp.up = true;
                lamp.gameObject.AddComponent<MeshRenderer>();
                lamp.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                Box(lamp.gameObject, new Vector3(0, 3, 0), new Vector3(0.3f, 6, 0.3f), false);
                SphereCollider hit = lamp.gameObject.AddComponent<SphereCollider>();
                hit.isTrigger = true;
                hit.center = Vector3.up;
                hit.radius = 1.5f;
                lamp.gameObject.AddComponent<DestroyGameObject>().enabled = false;
                if (h.lamp == null) h.lamp = lamp;
            }
            h.lake = Trigger<Water>("Lake", city, new Vector3(200, 0, 45), new Vector3(60, 4, 30));

            // The tank, driven through the TankController on the GameManager; its rockets pooled beside the shots.
            gm.gameObject.AddComponent<TankController>();
            GameObject rocket = SceneBuilder.Prefab("TankRocket");
            rocket.AddComponent<Rigidbody>();
            rocket.AddComponent<SphereCollider>().radius = 0.2f;
            rocket.AddComponent<MoverBullet>();
            h.pooler.pools.Add(new Pool { prefab = rocket, tag = "TankRocket", exampleSize = 3 });
            h.tank = TankAt(new Vector3(150, 0, -40));

            h.policeLight = PoliceCar(new Vector3(120, 0, -20));
            h.helicopter = HelicopterAt(new Vector3(95, 0, -100));  // on the ground, 15 m east of the intro road
        }

        // A pedal of the HUD: pointer down calls press(true), pointer up press(false).
        static EventTrigger Pedal(GameObject g, UnityAction<bool> press)
        {
            EventTrigger t = g.AddComponent<EventTrigger>();
            foreach (bool down in new[] { true, false })
            {
                var e = new EventTrigger.Entry { eventID = down ? EventTriggerType.PointerDown : EventTriggerType.PointerUp };
                e.callback.AddListener(_ => press(down));
                t.triggers.Add(e);
            }
            return t;
        }

        static T Trigger<T>(string name, Transform parent, Vector3 at, Vector3 size) where T : Component
        {
            T t = SceneBuilder.Add<T>(name, parent);
            t.transform.position = at;
            Box(t.gameObject, Vector3.zero, size, true);
            return t;
        }

        static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
        {
            BoxCollider b = g.AddComponent<BoxCollider>();
            b.center = center; b.size = size; b.isTrigger = trigger;
            return b;
        }

        // A vehicle's root as the scene holds it: tagged Vehicle, its body and the get-in zone.
        static GameObject Vehicle(string name, Vector3 at, Vector3 size)
        {
            GameObject go = SceneBuilder.Obj(name);
            go.tag = "Vehicle";
            go.transform.position = at;
            go.AddComponent<Rigidbody>().mass = 3000;
            Box(go, new Vector3(0, size.y / 2, 0), size, false);
            Box(SceneBuilder.Obj("Get In Zone", go.transform), Vector3.zero, size + new Vector3(3, 1, 2), true);
            return go;
        }

        // The tank on the vehicles' layer: turret, gun with two launchers at the muzzle, seat, exit,
        // wreck and smoke.
        static Tank TankAt(Vector3 at)
        {
            GameObject go = Vehicle("Tank", at, new Vector3(3, 1.2f, 6));
            go.layer = 14;
            go.AddComponent<AudioSource>();
            Tank tank = go.AddComponent<Tank>();
            go.AddComponent<VehicleHit>();
            tank.Turret = SceneBuilder.Obj("Turret", go.transform);
            tank.Turret.transform.localPosition = Vector3.up;
            tank.MainGun = SceneBuilder.Obj("Gun", tank.Turret.transform);
            tank.MainGun.transform.localPosition = Vector3.forward;
            tank.WeaponLists = new WeaponLauncher[2];
            for (int i = 0; i < 2; i++)
            {
                WeaponLauncher wl = tank.WeaponLists[i] = SceneBuilder.Add<WeaponLauncher>("Launcher " + i, tank.MainGun.transform);
                wl.transform.localPosition = new Vector3(0, 0, 3.5f);
                wl.gameObject.AddComponent<AudioSource>();
                wl.SoundGun = SceneBuilder.Many<AudioClip>(1, "Gun ", null);
            }
            tank.sitPoint = SceneBuilder.Obj("Seat", go.transform).transform;
            tank.exitPoint = SceneBuilder.Obj("Exit", go.transform).transform;
            tank.exitPoint.localPosition = new Vector3(-2.5f, 0, 0);
            tank.destrBody = SceneBuilder.Inactive(SceneBuilder.Obj("Wreck", go.transform));
            tank.destrBody.AddComponent<Rigidbody>().mass = 3000;
            Box(tank.destrBody, new Vector3(0, 0.6f, 0), new Vector3(3, 1.2f, 6), false);
            tank.smokeParticle = SceneBuilder.Inactive(SceneBuilder.Obj("Smoke", go.transform));
            return tank;
        }

        // A helicopter (AIVehicle, CarComponents with one seat, HelicopterController).
        static AIVehicle HelicopterAt(Vector3 at)
        {
            GameObject go = Vehicle("Helicopter", at, new Vector3(2.5f, 2.5f, 8));
            CarComponents cc = go.AddComponent<CarComponents>();
            cc.sitPoint = new[] { SceneBuilder.Obj("Seat", go.transform).transform };
            cc.doors = new Door[0];
            go.AddComponent<HelicopterController>();
            return go.AddComponent<AIVehicle>();
        }

        // A parked police car with its light on the roof: the blue and red flares and the siren.
        static PoliceLight PoliceCar(Vector3 at)
        {
            GameObject car = SceneBuilder.Obj("Police Car");
            car.transform.position = at;
            car.AddComponent<Rigidbody>().mass = 1200;
            Box(car, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.5f), false);
            PoliceLight light = SceneBuilder.Add<PoliceLight>("Police Light", car.transform);
            light.transform.localPosition = new Vector3(0, 1.6f, 0);
            light.blue = SceneBuilder.Add<LensFlare>("Blue", light.transform);
            light.red = SceneBuilder.Add<LensFlare>("Red", light.transform);
            AudioSource siren = light.gameObject.AddComponent<AudioSource>();
            siren.clip = AudioClip.Create("Siren", 441000, 1, 44100, false);
            return light;
        }
    }
}
