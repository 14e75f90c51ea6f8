using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MyTPS
{
    /// <summary>
    /// Shows one dialogue at a time, page by page. A tap either finishes the current line or moves
    /// on to the next page.
    /// </summary>
    public class DialogeSystem : MonoBehaviour
    {   //Скрипт диалоговой системы, считывает данные из скриптовых обьектов Dialoge.cs и представляет их в виде диалогов
        /// <summary>
        /// Set in Awake; other scripts reach the dialogue system through this.
        /// </summary>
        public static DialogeSystem inst; //Инстанция
        [HideInInspector]
        public Dialoge currentDialoge; //Ссылка на текущий диалог
        public Animator dialogeUI;    //Анимация появления и исчезновения диалога
        public Text nameNPS, textDialoge;     //Имя НПС и текст диалога
        public Image portrait;    //Ссылка на картинку спрайта в диалоге
        public AudioClip ringPhone;   //Музыка телефона
        public GameObject arrow;  //Стрелка, указывающая, что диалог продолжится при нажатии

        [Space(10)]
        public float timeNext = 0.05f;    //Время, через какое будет печататься каждый символ в диалоге

        private int currentMsg;   //Тут хранится номер фразы в диалоге
        private bool canTouch;    //Ожидает, когда можно будет нажать на экран, чтобы запустить или продолжить диалог
        private bool done;

        private void Awake()
        {
            inst = this;
        }

        /// <summary>
        /// pages and portraits must not be empty, and idSprite must index into portraits.
        /// </summary>
        public void StartDialoge(Dialoge dial)
        {   //Этот метод запускает диалог. Получает ссылку на выбранный диалог
            currentDialoge = dial;
            nameNPS.text = currentDialoge.pages[0].nameNPS;
            textDialoge.text = string.Empty;
            portrait.sprite = currentDialoge.portraits[currentDialoge.pages[0].idSprite];
            currentMsg = 0;
            canTouch = false;
            // The coroutines are started by name so that StopCoroutine("AnimateText") can stop the
            // typing in TouchScreen.
            StartCoroutine("StartDialogeIE");
        }
        private IEnumerator StartDialogeIE()
        {   //Инициализация диалога
            dialogeUI.gameObject.SetActive(true);   //Включаем интерфейс
            dialogeUI.Play("Up");   //Запускаем эффект появления интерфейса
            // Realtime waits keep the dialogue running even when Time.timeScale is 0, as Mission
            // sets it for helicopters.
            yield return new WaitForSecondsRealtime(0.5f);  //Ждем пол секунды
            if (currentDialoge.pages[0].anim)
            {   //Если так указано в диалоге, то воспроизводим эффект радиоразговора
                StartCoroutine("Ding");
            }
            else
            {   //Если нет, то просто запускаем диалог
                StartCoroutine("AnimateText");
                // The short delay keeps the tap that opened the dialogue from also skipping the
                // first line.
                yield return new WaitForSecondsRealtime(0.05f);
                canTouch = true;
            }
        }

        private IEnumerator AnimateText()
        {
            AudioManager.inst.TextAudio(true);  //Запускаем эффект печатной машинки
            done = false;
            int i = 0;
            // Each line starts with four spaces of indent. The skip path builds the same prefix so
            // that both show the same text.
            textDialoge.text = "    ";
            while(i < currentDialoge.pages[currentMsg].text.Length)
            {   //Пока не буде выведено все сообщение, мы будем печатать символ за символом через тайм интервал TimeNext
                textDialoge.text += currentDialoge.pages[currentMsg].text[i++];
                yield return new WaitForSecondsRealtime(timeNext);
            }
            arrow.SetActive(true);  //Включаем стрелочку, сообщающую об окончании текущей фразы
            done = true;
            AudioManager.inst.TextAudio(false);
        }

        /// <summary>
        /// canTouch is cleared at once and restored after 0.05 s, so repeated taps within that time
        /// are ignored.
        /// </summary>
        public void TouchScreen()
        {   //Данный метод должен вызываться пользователем каждый раз, когда он захочет продолжить диалог
            if (canTouch)
            {   //Проверяем, если можно
                canTouch = false;
                AudioManager.inst.Click();
                if (done)
                {   //Если фраза была произнесена целиком, запускается следующая фраза
                    arrow.SetActive(false); //Выключаем стрелочку
                    currentMsg++;
                    // After the last page the dialogue closes and endDial runs once, half a second
                    // later.
                    if (currentMsg == currentDialoge.pages.Count)
                    {   //Если фразы закончились, то выходим из диалога
                        dialogeUI.Play("Down"); //Закрываем диалог
                        StartCoroutine(EndDialoge());
                    }
                    else
                    {   //Если фразы не закончились, продолжаем диалог
                        portrait.sprite = currentDialoge.portraits[currentDialoge.pages[currentMsg].idSprite]; ; //Вызываем следующую фразу
                        nameNPS.text = currentDialoge.pages[currentMsg].nameNPS;
                        textDialoge.text = string.Empty;
                        if (currentDialoge.pages[currentMsg].anim)
                        {   //Если в диалоге указано, то эффект пикающего сообщения
                            StartCoroutine("Ding");
                        }
                        else
                        {   //Иначе просто печатаем
                            StartCoroutine("AnimateText");
                            StartCoroutine(CantTouchThis());
                        }
                    }
                }
                else
                {   //Если фраза еще не была произнесена целиком, то мы просто выводим ее на экран целиком
                    // Stopping by name only works because AnimateText was started by name.
                    StopCoroutine("AnimateText");
                    AudioManager.inst.TextAudio(false);   //Выключаем эффект печатной машинки
                    textDialoge.text = "    " + currentDialoge.pages[currentMsg].text;
                    done = true;
                    arrow.SetActive(true);
                    StartCoroutine(CantTouchThis());
                }
            }
        }
        private IEnumerator Ding()
        {   //Эффект телефонного разговора
            dialogeUI.Play("Ding");  //Анимация шатания телефона
            AudioManager.inst.ActionSound(ringPhone, 0.9f);  //Музыка
            yield return new WaitForSecondsRealtime(0.4f); //Ждем и начинаем печтать текст
            StartCoroutine("AnimateText");
            yield return new WaitForSecondsRealtime(0.05f);
            canTouch = true;
        }
        /// <summary>
        /// Re-enables tapping after 0.05 s of real time.
        /// </summary>
        private IEnumerator CantTouchThis()
        {   //Запрещаем кликать по кнопке диалога, чтобы он заранее не отключался
            yield return new WaitForSecondsRealtime(0.05f);
            canTouch = true;
        }
        private IEnumerator EndDialoge()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            // endDial, when the dialogue has one, runs before the UI is disabled, so its actions
            // see the dialogue still active.
            if (currentDialoge.endDial != null)
                currentDialoge.endDial.Something();
            dialogeUI.gameObject.SetActive(false);
        }
    }
}
