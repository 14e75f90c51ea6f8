using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace MyTPS.MainMenu
{
    /// <summary>
    /// Reads saved settings into the controls on start, and the slider callbacks write each change
    /// back to PlayerPrefs.
    /// </summary>
    public class SettingsMenu : MonoBehaviour
    {   //Меню настроек
        public AudioMixer mixer;    //Миксер для регулирования громкости
        [Space(10)]
        public Dropdown graph;  //Выпадающее меню для выбора графики
        public Slider sens, music, SFX, humTraf;    //Ползунки для звуков, плотностью трафика

        private void Start()
        {
            // The defaults here must match what the game side reads when no key has been saved
            // yet.
            sens.value = PlayerPrefs.GetFloat("Sens", 0.023f);  //Получаем сохраненные значения
            humTraf.value = PlayerPrefs.GetInt("TrP", 20);
            // The quality level is applied before the dropdown is set, so the setting takes effect
            // even if the dropdown's change event is not wired.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Graph", 0), true);  //Устанавливаем графику
            graph.value = PlayerPrefs.GetInt("Graph", 0);
            // Saved volumes are mixer values, so the sliders must use the same range as the
            // exposed mixer parameters.
            mixer.SetFloat("SFX", PlayerPrefs.GetFloat("SFX", -5));
            // The UI mixer group has no key of its own and always follows the saved SFX volume.
            mixer.SetFloat("UI", PlayerPrefs.GetFloat("SFX", -5));
            SFX.value = PlayerPrefs.GetFloat("SFX", -5);
            mixer.SetFloat("Music", PlayerPrefs.GetFloat("Music", -5));
            music.value = PlayerPrefs.GetFloat("Music", -5);
        }
        public void GraphLevel(int value)
        {   //Метод для установки графики
            QualitySettings.SetQualityLevel(value, true);   //Устанавливаем уровень графики
            PlayerPrefs.SetInt("Graph", value); //Сохраняем эти значения
        }
        public void RenderDistance(float f)
        {   //Метод для установки радиуса прорисовки
            PlayerPrefs.SetFloat("Rend", f);
        }
        public void TrafficVehicle(float i)
        {   //Метод для установки плотности трафика автомобилей
            // The slider value is truncated to an int, so 19.9 is saved as 19.
            PlayerPrefs.SetInt("TrV", (int)i);
        }
        public void TrafficPeople(float i)
        {   //Метод для установки плотности трафика пешеходов
            PlayerPrefs.SetInt("TrP", (int)i);
        }
        public void SFXVolume(float f)
        {   //Метод для установки громкости звуков
            PlayerPrefs.SetFloat("SFX", f);
            mixer.SetFloat("SFX", f);
            // Setting SFX also sets UI, so both groups stay at the same level.
            mixer.SetFloat("UI", f);
        }
        public void MusicVolume(float f)
        {   //Методдля установки громкости музыки
            mixer.SetFloat("Music", f);
            PlayerPrefs.SetFloat("Music", f);
        }
        public void TouchSensitivity(float f)
        {   //Метод для установки чувствительности управления
            PlayerPrefs.SetFloat("Sens", f);
        }
    }
}
