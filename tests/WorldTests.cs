using MyTPS.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MyTPS.Tests;

// The ambient world, the UI effects and the helpers (IKExample's in MissionTests), in the scenes' own objects.
public class WorldTests : GameTest
{
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
    static void Sky(DayNight d, params float[] v) => Assert.All(new[] { d.lightSun[0].intensity, d.lightSun[1].intensity, d.skybox.GetFloat("_Exposure"), d.flare.brightness }, (a, i) => Near(v[i], a));

    static CityScene.Handles City(int firstPlay)
    {
        PlayerPrefs.SetInt("FirstPlay", firstPlay);
        return CityScene.Build();
    }

    [Fact]
    public void AmbientWorldFollowsTheClockAndMoves()
    {
        var c = City(1);
        DayNight day = c.dayNight;
        day.startHour = 19; day.secondsPerMinute = 0.025f;  // sped up: a frame of 0.25 s is 10 minutes
        SpriteRenderer police = c.policeSprite.GetComponent<SpriteRenderer>();
        ArrowRotate marker = c.baseMarker;

        Engine.Run(3, 0.25f);  // 19:30, three quarters into the dusk
        Sky(day, 0.3f, 0.3f, 0.15f, 0.125f);
        Assert.Equal(Color.red, police.color);
        Near(30, c.rotor.transform.localEulerAngles.y);  // 1000 degrees a second
        Near(67.5f, marker.arrow.eulerAngles.y);
        Engine.Run(3, 0.25f);
        Assert.Equal(Color.blue, police.color);
        Near(marker.end.position + Vector3.down * 0.5f, marker.arrow.position);  // reached its end and turned back

        var plane = c.planes.objs[0];
        while (!plane.flying) Engine.Frame(0.25f);
        Assert.True(plane.obj.activeSelf && Vector3.Angle(plane.obj.transform.forward, plane.point.position - plane.obj.transform.position) < 0.1f);
        while (plane.flying) Engine.Frame(0.25f);
        Assert.True(!plane.obj.activeSelf && plane.obj.transform.position == plane.point.position);

        Engine.Run(78 - Engine.frameCount, 0.25f);  // 08:00 the next day, half way into the dawn
        Sky(day, 0.6f, 0.3667f, 0.3f, 0.5f);  // the fill light followed up to 06:50
    }

    [Fact]
    public void UIEffectsRunOnTheirClocks()
    {
        var c = City(0);
        Engine.Frame(0.1f);
        Assert.False(c.skipIntro.interactable);  // the tap on New Game cannot skip the intro
        Engine.Run(5, 0.1f);
        Click(c.skipIntro);
        Engine.RunFor(1.6f, 0.1f);

        Click(c.map);  // paused: these run on real time
        c.gameMenu.FreeMoney();  // the Watch button's call: the stop panel waits out the ad
        Engine.Frame(0.1f);
        Near(50, c.shopArrow.transform.localPosition.y);  // half way up from 40 to 60
        Engine.Run(3, 0.1f);  // after a frame's wait, steps of 0.017 s
        Near(1.051f, c.freeMoneyPulse.transform.localScale.x);
        Near(new Vector3(-39.8f, -39.8f, 0), c.freeMoneyPulse.spark.localPosition);  // 3 x 3.4 from (-50, -50)
        Engine.Run(3, 0.1f);
        Assert.True(c.shopArrow.transform.localPosition.y < 59);  // turned back near its top
        Near(332, c.spinner.transform.eulerAngles.z);  // -40 degrees a second for 0.7 s
        Click(c.resume);

        c.gameManager.StartHelpPanel();
        Engine.RunFor(2.2f, 0.1f);
        Near(120, ((RectTransform)c.helpControls.transform.GetChild(1)).sizeDelta.y);  // 0.6 of the width
        Near(366, ((RectTransform)c.helpControls.transform).sizeDelta.y);  // 3 x 120 + 4 + 2
        c.help.OnPointerClick(null);  // too soon
        Assert.True(c.gameManager.helpPanel.activeSelf);
        CanvasGroup blood = c.player.GetComponent<BloodScreen>().gridBlood;
        c.player.ExplosionHit(10, false);
        Near(0.7f, blood.alpha);  // full, less this frame's fade
        Engine.Run(5, 0.1f);
        Assert.True(blood.alpha < 0.1f);
        c.help.OnPointerClick(null);
        Assert.False(c.gameManager.helpPanel.activeSelf);

        GameObject fx = c.pooler.SpawnFromPool("Expl", Vector3.zero, Quaternion.identity);
        Engine.Run(21, 0.1f);
        Assert.False(fx.activeSelf);
        fx.SetActive(true);  // handed out again: the whole lifetime again
        Engine.Run(18, 0.1f);
        Assert.True(fx.activeSelf);
        Engine.Run(3, 0.1f);
        Assert.False(fx.activeSelf);
    }

    [Fact]
    public void HelpersPlaceOrbitAndDrive()
    {
        var c = City(1);
        Vector3 from = c.walker.transform.position, ahead = Vector3.Scale(c.mainCamera.transform.forward, new Vector3(1, 0, 1)).normalized;
        GameObject fx = c.pooler.SpawnFromPool("Expl", new Vector3(1, 2, 3), Quaternion.identity);  // as a blast does
        Input.axes["Vertical"] = 1; Input.buttonsDown.Add("Jump");
        Engine.Frame(0.1f);
        Input.buttonsDown.Clear();
        Engine.Run(5, 0.1f);

        Near(0.5f, c.trash.transform.position.y);
        Assert.All(c.trash.GetComponentsInChildren<MeshCollider>(), m => Assert.False(m.enabled));
        Material blast = fx.GetComponentInChildren<Renderer>().material, shared = c.pooler.pools.Find(p => p.tag == "Expl").prefab.GetComponentInChildren<Renderer>(true).sharedMaterial;
        Assert.Equal(new Vector4(1, 2, 3, 0), blast.GetVector("_Center"));  // the frames rendered the camera
        Assert.Equal(new[] { 6f, 0 }, new[] { blast.GetFloat("_Radius"), shared.GetFloat("_Radius") });  // the grenade's radius, on its own copy
        Near(ahead * 2.5f, Vector3.Scale(c.walker.transform.position - from, new Vector3(1, 0, 1)));  // along the camera from the second frame
        Assert.True(c.walker.transform.position.y > 4);  // jumped

        Program.Host();
        Click(c.map);
        Click(c.restart);  // scene 0, the start, opens the menu
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Time.timeScale == 1 && c.player == null);
        MouseOrbitImproved orbit = Program.Menu.orbit;
        Engine.Frame(0.1f);
        Assert.Equal(Quaternion.Euler(10, 0.5f, 0), orbit.transform.rotation);  // pitch clamped to 10
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, -100) });
        Engine.Frame(0.1f);
        Input.touches.Clear();
        Input.axes["Mouse ScrollWheel"] = -0.5f;
        Engine.Run(5, 0.1f);  // the drag turned 35 and pitched past 80; the spin waits a second
        Assert.Equal(Quaternion.Euler(80, 36, 0), orbit.transform.rotation);
        Near(0.5f, (orbit.transform.position - orbit.target.position).magnitude);  // zoomed in to the minimum
        Input.axes["Mouse ScrollWheel"] = 0;
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 0), deltaPosition = new Vector2(-50, 0) });
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(300, 0), deltaPosition = new Vector2(50, 0) });
        Engine.Frame(0.1f);
        Input.touches.Clear();
        Near(0.6f, (orbit.transform.position - orbit.target.position).magnitude);  // the fingers spread 100 apart
    }
}
