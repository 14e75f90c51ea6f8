using UnityEngine;
using UnityEngine.UI;

namespace MyTPS.Example
{
    // The city scene's ambient world, UI effects and helpers: the day's clock on the sun, planes
    // over the city, the police car's flashing sprite, the helicopter's rotor and the arrow over
    // the base; the intro's skip held off a moment, the pause menu's bouncing shop icon, pulsing
    // free-money button and restart button, the ad's wait spinner, the help panel with its
    // controls, the explosions turning themselves off with their blast preview; south-west of the
    // spawn a trash bin set on the ground and a Standard Assets character.
    public static partial class CityScene
    {
        public partial class Handles
        {
            public DayNight dayNight;
            public ShitInAir planes;
            public PoliceFlashingLight policeSprite;
            public Rotate rotor;
            public ArrowRotate baseMarker;
            public Arrow shopArrow;
            public ButtonScale freeMoneyPulse;
            public RotateLoad spinner;
            public HeightFromWidth helpControls;
            public HelpPanel help;
            public MeshInTrash trash;
            public ThirdPersonUserControl walker;
            public Button restart;
        }

        static void World(Handles h, Transform city, Transform canvas, Transform group)
        {
            // The sun and a fill light follow the clock from ten in the morning, as do the sky and
            // the sun's flare.
            Light sun = h.settings.sun;
            DayNight day = h.dayNight = sun.gameObject.AddComponent<DayNight>();
            day.startHour = 10;
            day.lightSun = new[] { sun, SceneBuilder.Add<Light>("Fill Light", city) };
            day.flare = sun.gameObject.AddComponent<LensFlare>();
            day.skybox = new Material(Shader.Find("Skybox/Procedural"));

            // A plane flies between points high around the city.
            ShitInAir air = h.planes = SceneBuilder.Add<ShitInAir>("Sky", city);
            for (int i = 0; i < 6; i++) air.points.Add(Point("Sky Point " + i, air.transform, Quaternion.Euler(0, i * 60, 0) * new Vector3(0, 80, 200), 0));
            air.objs.Add(new ShitInAir.FlyObject { obj = SceneBuilder.Inactive(SceneBuilder.Obj("Plane", air.transform)), speed = 1, rotate = true });

            h.policeSprite = SceneBuilder.Add<SpriteRenderer>("Police Sprite", h.policeLight.transform.parent).gameObject.AddComponent<PoliceFlashingLight>();
            h.policeSprite.blue = Color.blue;
            h.policeSprite.red = Color.red;
            h.rotor = SceneBuilder.Add<Rotate>("Rotor", h.helicopter.transform);
            h.rotor.transform.localPosition = new Vector3(0, 2.5f, 0);
            h.rotor.rotateAxe = RotateAxe.Y;
            h.rotor.speed = 100;

            // The arrow over the base turns and bobs between 4 and 5 above it.
            ArrowRotate marker = h.baseMarker = SceneBuilder.Add<ArrowRotate>("Base Marker", h.baseTr);
            marker.arrow = SceneBuilder.Obj("Arrow", marker.transform).transform;
            marker.start = Point("Marker Low", marker.transform, h.baseTr.position + Vector3.up * 4, 0);
            marker.end = Point("Marker High", marker.transform, h.baseTr.position + Vector3.up * 5, 0);
            marker.speedRot = 90;
            marker.speedPos = 1;

            // The intro's skip button waits half a second, so the tap on New Game cannot skip it.
            h.skipIntro.gameObject.AddComponent<ButtonWait>();

            // The pause menu: the shop button's icon bounces up, the free-money button pulses with a
            // spark across it, and a button restarts the game from its start scene.
            GameMenu menu = h.gameMenu;
            h.shopArrow = menu.shopIcon.AddComponent<Arrow>();
            h.shopArrow.transform.localPosition = new Vector3(0, 40, 0);
            h.shopArrow.upRT = SceneBuilder.Add<RectTransform>("Shop Icon Top", menu.shopButton.transform);
            h.shopArrow.upRT.localPosition = new Vector3(0, 60, 0);
            h.shopArrow.speed = 5;
            h.freeMoneyPulse = h.freeMoney.gameObject.AddComponent<ButtonScale>();
            h.freeMoneyPulse.spark = SceneBuilder.Add<RectTransform>("Spark", h.freeMoney.transform);
            h.freeMoneyPulse.speedScale = 1;
            h.freeMoneyPulse.speedSpark = 200;
            h.restart = SceneBuilder.Button("Restart", menu.menu_UI.transform);
            h.restart.onClick.AddListener(h.restart.gameObject.AddComponent<RestartLevel>().Restart);

            // The panel shown while an ad plays spins its wait sign.
            h.spinner = SceneBuilder.Add<RotateLoad>("Spinner", h.gameManager.stopPanel.transform);

            // The help panel: the controls' column sized from its blocks' widths, and the pulsing
            // sign a touch on which closes the panel.
            Transform help = h.gameManager.helpPanel.transform;
            h.helpControls = SceneBuilder.Add<HeightFromWidth>("Controls", help);
            foreach (string c in new[] { "Move", "Shoot", "Drive" }) SceneBuilder.Add<RectTransform>(c, h.helpControls.transform).sizeDelta = new Vector2(200, 0);
            h.help = SceneBuilder.Add<HelpPanel>("Help", help);

            // The pooled explosions turn off after two seconds; their blast shows the grenade's radius.
            GameObject expl = h.pooler.pools.Find(p => p.tag == "Expl").prefab;
            expl.AddComponent<Deactivating>().lifetime = 2;
            MeshRenderer blast = SceneBuilder.Add<MeshRenderer>("Blast", expl.transform);
            blast.sharedMaterial = new Material(Shader.Find("Explosion"));
            blast.transform.localScale = Vector3.one * Grenade().explosionRadius;
            blast.gameObject.AddComponent<CoverShooter.ExplosionPreview>();

            // A trash bin set 0.5 above the street, its bags passed through; a character driven by
            // the keys, relative to the main camera.
            h.trash = SceneBuilder.Add<MeshInTrash>("Trash", city);
            h.trash.transform.position = new Vector3(-20, 0, -40);
            h.trash.gameObject.AddComponent<Check>();
            for (int i = 0; i < 2; i++) SceneBuilder.Add<MeshCollider>("Bag " + i, h.trash.transform);
            Rigidbody walker = SceneBuilder.Add<Rigidbody>("Character", city);
            walker.transform.position = new Vector3(-30, 0, -40);
            CapsuleCollider cc = walker.gameObject.AddComponent<CapsuleCollider>();
            cc.center = new Vector3(0, 0.9f, 0); cc.height = 1.8f; cc.radius = 0.3f;
            h.walker = walker.gameObject.AddComponent<ThirdPersonUserControl>();
        }
    }
}
