using System.Collections;
using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Turns the object off after lifetime seconds of scaled time. This suits pooled objects that
    /// are enabled again and again.
    /// </summary>
    public class Deactivating : MonoBehaviour
    { //Скрипт для отключения объекта с течением времени.
        public float lifetime;  //Время жизни обновляемого объекта
        private float time; //Таймер
        private void OnEnable()
        { //При активации объекта запускается короутина отключения
            StartCoroutine(Deact());
        }
        private IEnumerator Deact()
        {
            while (time < lifetime)
            {
                time += Time.deltaTime;
                yield return null;
            }
            gameObject.SetActive(false);
        }
        private void OnDisable()
        {

            StopAllCoroutines();
            // Resetting the timer on disable gives every new activation the full lifetime.
            time = 0;
        }
    }
}
