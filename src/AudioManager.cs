using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{   //Аудио менеджер, который взаимодействует с остальными скриптами
    /// <summary>
    /// Set in Awake and replaced by the last instance to wake.
    /// </summary>
    public static AudioManager inst;
    [Header("Sources")]
    public AudioSource source;  //Этот источник воспроизводит звуки, вызываемые из других скриптов.
    public AudioSource action;  //Этот источник воспроизводит звуки игрока
    public AudioSource music, menuMus;  //Эти источники воспроизводят музыку
    public AudioSource text;    //Этот источник воспроизводит звуки текста в диалоге
    public AudioSource policeSiren;   //Этот источник воспроизводит звуки машин полиции
    [Space(5)]
    [Header("Clips")]
    public AudioClip[] policeRadio;   //Диалоги полиции
    public AudioClip[] musicClips;    //Массив игровой музыки
    public AudioClip menu;  //Музыка главного меню
    public AudioClip[] clicks;  //Массив звуков кликов и прочего

    private int curMusic;

    private void Awake()
    {
        inst = this;
        // This is the index of the last track saved. The first Update increments it, so playback
        // continues with the next track.
        curMusic = PlayerPrefs.GetInt("Mus", 0);
    }

    public void SirenSound(bool on)
    {   //Управление звука машин полиции
        if (on)
        {
            if (!policeSiren.isPlaying)
            {
                policeSiren.Play();
            }
        }
        else
        {
            if (policeSiren.isPlaying)
            {
                policeSiren.Stop();
            }
        }
    }
    public void ActionSound(AudioClip clip, float volume = 1)
    {   //включаем звук действий, например, сесть в машину
        action.PlayOneShot(clip, volume);
    }
    public void PoliceTalk(int num)
    {   //Воспроизводим радио разговор полицейского
        action.PlayOneShot(policeRadio[num]);
    }
    public void Click()
    {   //Звук клика о любую клавишу интерфейса
        action.PlayOneShot(clicks[0]);
    }
    public void WeaponClick()
    {   //Звук клика о кнопку выбора оружия
        action.PlayOneShot(clicks[1]);
    }
    public void TextAudio(bool play)
    {   //Включение звука набора текста при диалоге
        if (play)
        {
            text.Play();
        }
        else
        {
            text.Stop();
        }
    }

    /// <summary>
    /// The clip is set on the template source and then cloned at the position. The clone is
    /// destroyed after clip.length seconds, so it should only be used for a clip that plays once.
    /// </summary>
    public void InstSource(AudioClip clip, Vector3 position) { //Этот метод точечного воспроизведения звука в мире
        source.clip = clip;
        Destroy(Instantiate(source, position, Quaternion.identity).gameObject, clip.length);
    }

    private void Update()
    {
        // This only runs while both sources are silent. Pausing music for the menu keeps isPlaying
        // false only if menuMus is playing, so the queue does not advance in the menu.
        if(!menuMus.isPlaying && !music.isPlaying)
        { //Переключение музыки, когда заканчивается трек
            curMusic++;
            // Wraps to the first track after the last one. An empty musicClips array would index
            // out of range here.
            if(curMusic >= musicClips.Length)
            {
                curMusic = 0;
            }
            music.clip = musicClips[curMusic];
            music.Play();
            PlayerPrefs.SetInt("Mus", curMusic);    //Сохраняем номер последней проигрываемой песни
        }
    }

    public void PlayMenuMusic()
    {
        music.Pause();
        StartCoroutine(SmoothVolumeStart(menuMus));
    }

    public void ExitMenu()
    {
        menuMus.Pause();
        StartCoroutine(SmoothVolumeStart(music));
    }

    /// <summary>
    /// The volume rises 0.02 per frame from 0. That is about 46 frames to pass 0.9, and then it is
    /// set to a full 1.
    /// </summary>
    private IEnumerator SmoothVolumeStart(AudioSource source, AudioClip clip = null)
    {   //Плавно переключаем музыку
        if (clip != null) { source.clip = clip; }
        source.volume = 0;
        // A paused source resumes from where it stopped instead of restarting the track.
        if (source.isPlaying)
        {
            source.UnPause();
        }
        else
        {
            source.Play();
        }
        while (source.volume <= 0.9f)
        {
            source.volume += 0.02f;
            yield return null;
        }
        source.volume = 1;
    }
}
