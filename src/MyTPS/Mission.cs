using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Starts a mission, either when the player walks into the trigger or when the player stops a
    /// car inside it.
    /// </summary>
    public class Mission : MonoBehaviour
    {   //Скрипт, который запускает миссию 
        public Dialoge dialoge;   //Ссылка на диалоговый компонент
        public Events.EventSystem endDial; //Ссылка на конец диалога
        public bool withStars;    //Будет ли появлятся сообщение с звездами
        public string textMes;    //Текст сообщения
        public float timeMes;     //Время сообщения
        public bool outCar = true, fastOut = true;    //Выйдет ли игрок из машины при исполнении финальных событий и как будет быстро выходить
        public bool save = true;      //Если эта миссия отвечает за игровой сейв
        public bool inCar;    //Машина вообще должна быть рядом для начала квеста
        public bool inHeli = false; //Для вертолетов, будет ли вертолет триггернуть квест
        public bool checkScript = false;  //Указывается если в квесте будет какая-то логика на сцене, чтобы нельзя было квест начать
        public bool cantTake; //Запретить данному квесту выполняться
        private Rigidbody rb;     //Запомненная машина в триггере
        /// <summary>
        /// done is only set by the in-car path, and InitTrig clears it again.
        /// </summary>
        private bool done;    //Запускался ли этот квест

        public void InitTrig()
        { //Инициализация квеста и его обнуление
            done = false;
        }
        private void OnTriggerEnter(Collider other)
        {
            if (cantTake) { return; }
            // The helicopter path freezes the game with timeScale 0, so whatever follows in
            // endDial has to rely on real time. It is not guarded by done.
            if (inHeli && other.transform.root.CompareTag("Vehicle"))
            { //Вертом
                Time.timeScale = 0;
                endDial.Something();
            }
            // This checks the collider's own tag, not its root, unlike the vehicle checks.
            if (other.CompareTag("GG") && !inCar)
            {   //Запускаем диалог, если в триггер вошел игрок
                DialogeSystem.inst.StartDialoge(dialoge);
            }
        }
        private void OnTriggerStay(Collider other)
        {
            if (cantTake) { return; }
            if (inCar && !done && other.transform.root.CompareTag("Vehicle") && other.transform.root.GetComponent<AIVehicle>() && other.transform.root.GetComponent<AIVehicle>().vehicleStatus == VehicleStatus.Player)
            {   //Если в миссии обязательно присутствует машина
                // The first stay frame only remembers the car. The dialogue can start from the
                // next frame on, and only for the same car.
                if (rb != null && rb == other.transform.root.GetComponent<Rigidbody>())
                {   //Если это та же машина, то можно запустить диалог
                    // A squared speed under 10 means a speed under about 3.16 units per second.
                    if (rb.velocity.sqrMagnitude < 10)
                    {   //Если скорость почти нулевая, то запустить диалог
                        // done is set first, so later stay frames cannot start the mission again.
                        done = true;
                        if (outCar)
                        {   //Если должен ыйти из машины
                            if (fastOut)
                            {   //Быстрый выход из машины
                                GameManager.instance.player.GetComponent<DriveVehicle>().FastOut();
                            }
                            else
                            {
                                GameManager.instance.GetInOut(1);
                            }
                        }
                        if (save)
                        {   //Сохраняем игру
                            PlayerManager.inst.MissionSave();
                        }
                        if (dialoge)
                        {   //Если диалог есть в миссии
                            DialogeSystem.inst.StartDialoge(dialoge);
                        }
                        else
                        {   //Отправляем квест дальше без диалога
                            endDial.Something();
                        }
                    }
                }
                else
                {   //Если не входит в машину, то запоминаем ее
                    // A different car entering replaces the remembered one, and that car's check
                    // starts over.
                    rb = other.transform.root.GetComponent<Rigidbody>();
                }
            }
        }
    }
}
