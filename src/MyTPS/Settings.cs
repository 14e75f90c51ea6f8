/*
 * Loads, applies and saves player options in PlayerPrefs: camera sensitivity, people count,
 * quality level with city shadows, render distance, vehicle count and the SFX, UI and music mixer
 * levels. Init caches the city's mesh renderers and must run before GraphLevel, which walks that
 * cache. Graphics and people count are edited in the panel and applied only by SaveChange, while
 * Cancel restores what was shown when it opened. RenderDistance, TrafficVehicle, MusicVolume and
 * TouchSensitivity apply and save at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UmbraEvolution;
namespace MyTPS
{
    public class Settings : MonoBehaviour
    {
        public CameraHandler camHandler;
        public GameObject settings;
        public AudioMixer mixer;
        public Light sun;
        public PerLayerCulling cam;
        public GameObject city;
        [Space(10)]
        public Dropdown graph;
        public Slider sens;
        public Slider music, SFX;
        public Slider humTraf;

        /// <summary>
        /// Filled by Init; destroyed renderers compare equal to null and are skipped later.
        /// </summary>
        private List<MeshRenderer> renderCity;
        /// <summary>
        /// Last chosen SFX level; only SFXVolumeInGame applies it to the SFX group.
        /// </summary>
        private float SFXvolume;

        public void Init()
        {
            renderCity = new List<MeshRenderer>();
            foreach (MeshRenderer m in city.GetComponentsInChildren<MeshRenderer>())
            {
                renderCity.Add(m);
            }
            // Defaults when nothing is stored are sensitivity 0.023, 20 people and quality level
            // 0.
            camHandler.rotateSpeed = PlayerPrefs.GetFloat("Sens", 0.023f);
            sens.value = camHandler.rotateSpeed;

            GameManager.instance.maxZombie = PlayerPrefs.GetInt("TrP", 20);
            humTraf.value = GameManager.instance.maxZombie;

            // Passing true applies expensive quality changes immediately.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Graph", 0), true);
            graph.value = PlayerPrefs.GetInt("Graph", 0);
            // Lets the sun's shadow resolution follow the quality level just set.
            sun.shadowResolution = UnityEngine.Rendering.LightShadowResolution.FromQualitySettings;
            
            foreach (MeshRenderer r in renderCity)
            {
                if (r == null) continue;
                // Levels 0 and 1 turn city shadows off and levels 2 and 3 turn them on; any other
                // level leaves them unchanged.
                switch (PlayerPrefs.GetInt("Graph", 0))
                {
                    case 0:
                        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        break;
                    case 1:
                        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        break;
                    case 2:
                        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                        break;
                    case 3:
                        r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                        break;
                    default:
                        break;
                }
            }
        }


        private void Start()
        {
            // One stored SFX level drives both the SFX and UI mixer groups; -5 is the default for
            // both SFX and music.
            mixer.SetFloat("SFX", PlayerPrefs.GetFloat("SFX", -5));
            mixer.SetFloat("UI", PlayerPrefs.GetFloat("SFX", -5));
            SFXvolume = PlayerPrefs.GetFloat("SFX", -5);
            SFX.value = PlayerPrefs.GetFloat("SFX", -5);

            mixer.SetFloat("Music", PlayerPrefs.GetFloat("Music", -5));
            music.value = PlayerPrefs.GetFloat("Music", -5);

        }

        private float mVehTraf;
        private float mHumTraf;
        private float mRend;
        private int mGraph;
        public void GraphLevelBtn(int value)
        {
        }
        public void GraphLevel(int value)
        {
            QualitySettings.SetQualityLevel(value, true);
            PlayerPrefs.SetInt("Graph", value);
            sun.shadowResolution = UnityEngine.Rendering.LightShadowResolution.FromQualitySettings;
            foreach (MeshRenderer r in renderCity)
            {
                if (r != null)
                {
                    switch (value)
                    {
                        case 0:
                            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                            break;
                        case 1:
                            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                            break;
                        case 2:
                            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                            break;
                        case 3:
                            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public void RenderDistanceBtn(float f)
        {
        }
        public void RenderDistance(float f)
        {
            foreach (PerLayerCulling.LayerCullInfo a in cam.layerCullInfos)
            {
                // Every culled layer except Back takes the new distance.
                if (a.layerName != "Back")
                {
                    a.cullDistance = f;
                }
            }

            PlayerPrefs.SetFloat("Rend", f);
        }
        public void TrafficVehicleBtn(float i)
        {
        }
        public void TrafficVehicle(float i)
        {
            // The float is truncated: 12.7 becomes 12.
            GameManager.instance.maxVehicle = (int)i;
            PlayerPrefs.SetInt("TrV", (int)i);
        }
        public void TrafficPeopleBtn(float i)
        {
        }
        public void TrafficPeople(float i)
        {
            GameManager.instance.maxZombie = (int)i;
            CreateAI.inst.PartOfZombie();
            GameManager.instance.TooManyZombie();
            PlayerPrefs.SetInt("TrP", (int)i);
        }

        public void SFXVolume(float f)
        {
            SFXvolume = f;
            PlayerPrefs.SetFloat("SFX", f);
            // Only the UI group changes here; the SFX group keeps its old level until
            // SFXVolumeInGame runs.
            mixer.SetFloat("UI", SFXvolume);
        }

        public void MusicVolume(float f)
        {
            mixer.SetFloat("Music", f);
            PlayerPrefs.SetFloat("Music", f);
        }

        public void TouchSensitivity(float f)
        {
            camHandler.rotateSpeed = f;
            PlayerPrefs.SetFloat("Sens", f);
        }

        public void SFXVolumeInGame()
        {
            mixer.SetFloat("SFX", SFXvolume);
        }

        public void OpenSettings()
        {
            // Snapshots the two controls that SaveChange applies and Cancel restores.
            mHumTraf = humTraf.value;
            mGraph = graph.value;

            settings.SetActive(true);
            AudioManager.inst.Click();
        }

        public void SaveChange()
        {
            // Applies and saves what the controls show, through GraphLevel and TrafficPeople.
            GraphLevel(graph.value);
            TrafficPeople(humTraf.value);

            settings.SetActive(false);
            AudioManager.inst.Click();
        }
        public void Cancel()
        {
            // Restores the controls to the snapshot taken in OpenSettings.
            graph.value = mGraph;
            humTraf.value = mHumTraf;

            settings.SetActive(false);
            AudioManager.inst.Click();
        }
    }
}
