using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// The tag is the key for the pool and must be unique, because Dictionary.Add throws on a
    /// repeat.
    /// </summary>
    [System.Serializable]
    public class Pool
    {
        public GameObject prefab; //Ссылка на префаб
        public string tag;    //Теги объектов
        public int exampleSize;   //Количество объектов для спавна
    }

    /// <summary>
    /// Pools are filled once in Awake. Spawning cycles through the queue round robin and never
    /// grows it.
    /// </summary>
    public class ObjectPooler : MonoBehaviour
    {
        public static ObjectPooler instance;
        public Transform poolTransform;
        public List<Pool> pools;
        public Dictionary<string, Queue<GameObject>> poolDictionaty;

        private void Awake()
        {
            instance = this;
            poolDictionaty = new Dictionary<string, Queue<GameObject>>();
            foreach (Pool pool in pools)
            {
                Queue<GameObject> objectPool = new Queue<GameObject>();
                for (int i = 0; i < pool.exampleSize; i++)
                {
                    GameObject go = Instantiate(pool.prefab);
                    go.transform.parent = poolTransform;
                    go.SetActive(false);
                    objectPool.Enqueue(go);
                }
                poolDictionaty.Add(pool.tag, objectPool);
            }
        }

        public GameObject SpawnFromPool(string tag, Vector3 position, Quaternion rotation)
        {   //Методы активации объектов из пула, нужно указать тег, позицию и вращение
            // An unknown tag returns null, so callers must check the result.
            if (!poolDictionaty.ContainsKey(tag))
            {
                return null;
            }
            // An exampleSize of 0 leaves an empty queue, and Dequeue throws.
            GameObject objectFromPool = poolDictionaty[tag].Dequeue(); //Достаем из очереди первый объект
            objectFromPool.SetActive(true); //Включаем и двигаем в нужном направлении
            objectFromPool.transform.position = position;
            objectFromPool.transform.rotation = rotation;
            // The object goes straight back to the tail, so once all of them are out the oldest is
            // taken again while it may still be active.
            poolDictionaty[tag].Enqueue(objectFromPool); //возвращаем объект в конец очереди

            return objectFromPool;
        }
    }
}
