using CnControls;
using UnityEngine;

namespace MyTPS.MainMenu
{
    public class RotatePlayer : MonoBehaviour
    {    //Вращение модели игрока в главном меню
        public float speedRotate;   //Скорость Вращения
        private float rotate;   //Значение вращения
        private float mRotate;  //Значение сглаживания вращения

        private void Update()
        {
            // A dead zone of 0.1 each way keeps small joystick drift from turning the model.
            if(CnInputManager.GetAxis("Horizontal") > 0.1f || CnInputManager.GetAxis("Horizontal") < -0.1f)
            { //Если нажата кнопка перемещения по горизонтали, значит Rotate принимает значения виртуальной кнопки, ограниченное от -1 до 1
                rotate = CnInputManager.GetAxis("Horizontal");
                rotate = Mathf.Clamp(rotate, -1, 1);
            }
            else
            { //Если нет смещении по горизонтали, значит вращения нет
                rotate = 0;
            }
            // Ease the applied value toward the input at a rate of 5 per second, so rotation ramps
            // up and down instead of snapping.
            mRotate = Mathf.Lerp(mRotate, rotate, Time.deltaTime * 5); //Сглаживаем вращения, для более эстетичного вида
            // This is applied every frame without a time factor, so speedRotate is in degrees per
            // frame at full input.
            transform.Rotate(Vector3.up * mRotate * speedRotate);  //Вращаем модельку
        }
    }
}
