using MyTPS.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MyTPS.Example.SceneBuilder;

namespace MyTPS.Tests;

// Jobs 27 to 29: the ambient world, the UI effects and the helpers (IKExample's in MissionTests), each built as a scene holds it.
public class WorldTests : GameTest
{
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
    static void Sky(DayNight d, params float[] v) => Assert.All(new[] { d.lightSun[0].intensity, d.lightSun[1].intensity, d.skybox.GetFloat("_Exposure"), d.flare.brightness }, (a, i) => Near(v[i], a));

    [Fact]
    public void AmbientWorldFollowsTheClockAndMoves()
    {
        DayNight day = Wire(Add<DayNight>("sky"));
        day.lightSun = Many<Light>(2, "sun", day.transform);
        day.startHour = 19; day.secondsPerMinute = 0.025f;  // a frame of 0.25 s is 10 minutes
        var police = Add<SpriteRenderer>("police");
        police.gameObject.AddComponent<PoliceFlashingLight>().red = Color.red;
        var spin = Add<Rotate>("wheel");
        spin.rotateAxe = RotateAxe.Y; spin.speed = 9;
        var arrow = Wire(Add<ArrowRotate>("arrow"));
        arrow.end.position = new Vector3(0, 2, 0); arrow.speedPos = 1; arrow.speedRot = 90;
        var air = Add<ShitInAir>("air");
        for (int i = 0; i < 6; i++) air.points.Add(Obj("p" + i).transform);
        for (int i = 0; i < 6; i++) air.points[i].position = Quaternion.Euler(0, i * 60, 0) * Vector3.forward * 10;
        var fly = new ShitInAir.FlyObject { obj = Inactive(Obj("bird", air.transform)), speed = 0.05f, rotate = true };
        air.objs.Add(fly);
        Activate();

        Engine.Run(3, 0.25f);  // 19:30, three quarters into the dusk
        Sky(day, 0.3f, 0.3f, 0.15f, 0.125f);
        Assert.Equal(Color.red, police.color);
        Near(67.5f, spin.transform.eulerAngles.y);
        Near(67.5f, arrow.arrow.eulerAngles.y);
        Engine.Run(3, 0.25f);
        Assert.NotEqual(Color.red, police.color);
        Engine.Run(3, 0.25f);  // the arrow reached its end at 2 and turned back
        Near(new Vector3(0, 1.75f, 0), arrow.arrow.position);

        while (!fly.flying) Engine.Frame(0.25f);
        Assert.True(fly.obj.activeSelf && Vector3.Angle(fly.obj.transform.forward, fly.point.position - fly.obj.transform.position) < 0.1f);
        while (fly.flying) Engine.Frame(0.25f);
        Assert.True(!fly.obj.activeSelf && fly.obj.transform.position == fly.point.position);

        Engine.Run(78 - Engine.frameCount, 0.25f);  // 08:00 the next day, half way into the dawn
        Sky(day, 0.6f, 0.3667f, 0.3f, 0.5f);  // the second light followed up to 06:50
    }

    [Fact]
    public void UIEffectsRunOnTheirClocks()
    {
        Audio();
        Transform ui = Obj("canvas", null, true).transform;
        var arrow = Wire(Add<Arrow>("arrow", ui));
        arrow.upRT.SetParent(ui, false);
        arrow.upRT.localPosition = new Vector3(0, 100, 0); arrow.speed = 5;
        var pulse = Wire(Add<ButtonScale>("pulse", ui));
        pulse.speedScale = 5; pulse.speedSpark = 1000;
        var wait = Add<Button>("wait", ui);
        wait.gameObject.AddComponent<ButtonWait>();
        var load = Add<RotateLoad>("load", ui);
        var column = Add<HeightFromWidth>("column", ui);
        Add<RectTransform>("b0", column.transform).sizeDelta = new Vector2(100, 0);
        Add<RectTransform>("b1", column.transform).sizeDelta = new Vector2(50, 0);
        var help = Add<HelpPanel>("help", Obj("helpPanel", ui, true).transform);
        var temp = Add<Deactivating>("spark", ui);
        temp.lifetime = 1;
        var blood = Wire(Add<BloodScreen>("blood", ui));
        Activate();

        Time.timeScale = 0;  // paused: these run on real time
        Engine.Frame(0.1f);
        Near(50, arrow.transform.localPosition.y);
        Engine.Run(3, 0.1f);  // after a frame's wait, steps of 0.017 s: 1.085, 1.17, back
        Near(1.085f, pulse.transform.localScale.x);
        Near(new Vector3(1, 1, 0), pulse.spark.localPosition);  // 3 x 17 from (-50, -50)
        Engine.Run(5, 0.1f);
        Assert.True(arrow.transform.localPosition.y < 50);  // turned back near its target
        Near(324, load.transform.eulerAngles.z);  // -40 degrees a second for 0.9 s
        Assert.True(wait.interactable);
        wait.gameObject.SetActive(false); wait.gameObject.SetActive(true);
        Engine.Run(4, 0.1f);
        Assert.False(wait.interactable);  // off again for half a second
        Engine.Run(2, 0.1f);
        Assert.True(wait.interactable);
        Near(30, ((RectTransform)column.transform.GetChild(1)).sizeDelta.y);  // 0.6 of the width
        Near(95, ((RectTransform)column.transform).sizeDelta.y);  // 60 + 30 + 4 + 1
        Time.timeScale = 1;

        help.OnPointerClick(null);  // too soon
        Assert.True(help.transform.parent.gameObject.activeSelf);
        blood.Blood();
        Assert.Equal(1, blood.gridBlood.alpha);
        Engine.Run(5, 0.1f);
        Assert.True(blood.gridBlood.alpha < 0.1f);  // faded, stopping just under 0.1
        help.OnPointerClick(null);
        Assert.False(help.transform.parent.gameObject.activeSelf);
        Engine.Run(6, 0.1f);
        Assert.False(temp.gameObject.activeSelf);
        temp.gameObject.SetActive(true);  // the whole lifetime again
        Engine.Run(8, 0.1f);
        Assert.True(temp.gameObject.activeSelf);
        Engine.Run(3, 0.1f);
        Assert.False(temp.gameObject.activeSelf);
    }

    [Fact]
    public void HelpersPlaceOrbitAndDrive()
    {
        SceneManager.LoadScene(2);
        Add<BoxCollider>("ground").transform.localScale = new Vector3(100, 1, 100);  // top at 0.5
        var check = Add<Check>("lamp");
        check.transform.position = new Vector3(10, 5, 10);
        var trash = Add<MeshInTrash>("trash");
        MeshCollider on = Add<MeshCollider>("bin", trash.transform), off = Add<MeshCollider>("hidden", trash.transform);
        Inactive(off.gameObject);
        var blast = Add<MeshRenderer>("blast");
        Material shared = blast.sharedMaterial = new Material(Shader.Find("Standard"));
        blast.gameObject.AddComponent<CoverShooter.ExplosionPreview>();
        blast.transform.position = new Vector3(1, 2, 3); blast.transform.localScale = Vector3.one * 4;
        var orbit = Add<Camera>("orbit").gameObject.AddComponent<MouseOrbitImproved>();
        orbit.target = Obj("model").transform;
        orbit.useTouch = true;
        var cam = Add<Camera>("main");
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = new Vector3(20, 90, 0);  // along +x
        var hero = Add<Rigidbody>("hero");
        hero.useGravity = false;
        hero.transform.position = new Vector3(0, 0.5f, 0);
        hero.gameObject.AddComponent<ThirdPersonUserControl>();
        var restart = Add<RestartLevel>("restart");
        Activate();

        Assert.True(!on.enabled && off.enabled);  // inactive children are skipped
        Input.axes["Vertical"] = 1; Input.buttonsDown.Add("Jump");
        Engine.Frame(0.1f);
        Input.buttonsDown.Clear();
        Near(1, check.transform.position.y);
        Assert.Equal(Quaternion.Euler(10, 0.5f, 0), orbit.transform.rotation);  // pitch clamped to 10
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, -100) });
        Engine.Frame(0.1f);
        Input.touches.Clear();
        Input.axes["Mouse ScrollWheel"] = -0.5f;
        Engine.Run(5, 0.1f);  // the drag turned 35 and pitched past 80; the spin waits a second
        Assert.Equal(Quaternion.Euler(80, 36, 0), orbit.transform.rotation);
        Near(0.5f, orbit.transform.position.magnitude);  // zoomed in to the minimum

        Near(new Vector3(3, 0, 0), Vector3.Scale(hero.transform.position, new Vector3(1, 0, 1)));  // along the camera
        Assert.True(hero.transform.position.y > 5);  // jumped

        Assert.Equal(new Vector4(1, 2, 3, 0), blast.material.GetVector("_Center"));  // the frames rendered the camera
        Assert.Equal(new[] { 4f, 0 }, new[] { blast.material.GetFloat("_Radius"), shared.GetFloat("_Radius") });

        Time.timeScale = 0;
        Program.Host();
        restart.Restart();  // scene 0, the start, opens the menu
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Time.timeScale == 1 && hero == null && Program.Menu.menu != null);
    }
}
