using UnityEngine;
using UnityEngine.UI;

namespace MyTPS
{
    [System.Serializable]
    public class UIWeapon
    {   //Сериализуемый класс для хранения текущих параметров и UI объекта выбора оружия
        /// <summary>
        /// One selectable weapon slot. ammo and have hold the current state for that slot.
        /// </summary>
        public GameObject weapUI; //объект
        public int ID;    //порядковый номер
        public int ammo;  //Количество патронов
        public bool have; //Есть ли это оружие у игрока при выборе в слоте

    }
    [System.Serializable]
    public class Sprint
    {   //Быстрый бег
        public CanvasGroup canvasSp; //Элемент для возможности скрывания
        public Slider sliderSp; //Слайдер шкалы спринта
        /// <summary>
        /// canSp decides whether sprinting is allowed on its own, apart from the state of the
        /// slider.
        /// </summary>
        public bool canSp = true;   //Отдельное булево сообщение, можно ли бегать
    }
}
