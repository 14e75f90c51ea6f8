/*
 * Pools inactive zombie and meat objects for reuse. Awake builds amountH copies of each zombie
 * prefab and amountM copies of each meat prefab under this object. TakeFromPool activates,
 * detaches and places one, and ReturnInPool deactivates it and stores it again. Zombies are taken
 * at random, and an empty pool grows by one random prefab. Meats are taken by prefab index, and a
 * new one is made when none of that index is free.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a pooled object with an id; for meats the id is the prefab index that TakeFromPool
/// searches by.
/// </summary>
[System.Serializable]
public class PoolObj
{
    public GameObject obj;
    public int id;
}

namespace MyTPS
{
    public class PoolerForAI : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last pooler to wake is the one reached here.
        /// </summary>
        public static PoolerForAI instance;

        public Transform navmeshPoint;

        public GameObject[] zombies;
        /// <summary>
        /// Copies per prefab: 3 zombie prefabs with amountH 10 give 30 pooled zombies.
        /// </summary>
        public int amountH;

        public GameObject[] meats;
        public int amountM;
        List<PoolObj> poolZombies = new List<PoolObj>();
        List<PoolObj> poolMeats = new List<PoolObj>();

        private void Awake()
        {
            instance = this;

            for (int j = 0; j < zombies.Length; j++)
            {
                for (int i = 0; i < amountH; i++)
                {
                    GameObject obj = Instantiate(zombies[j], navmeshPoint.position, Quaternion.identity);
                    // DestroyGameObject.id gets the prefab index j, while the pool entry stores
                    // the copy number i; taking a zombie never reads the entry id.
                    obj.GetComponent<DestroyGameObject>().id = j;
                    obj.transform.parent = transform;
                    obj.SetActive(false);
                    PoolObj pObj = new PoolObj { obj = obj, id = i };
                    poolZombies.Add(pObj);
                }
            }
            for (int j = 0; j < meats.Length; j++)
            {
                for (int i = 0; i < amountM; i++)
                {
                    // Meats keep the prefab's own position here; TakeFromPool sets the final one.
                    GameObject obj = Instantiate(meats[j]);
                    obj.GetComponent<DestroyGameObject>().id = j;
                    obj.transform.parent = transform;
                    obj.SetActive(false);
                    PoolObj pObj = new PoolObj { obj = obj, id = j };
                    poolMeats.Add(pObj);

                }
            }
        }
        public GameObject TakeFromPool(PoolObjs obj, Vector3 position, Quaternion rotation, int id = -1)
        {
            GameObject o = null;
            GameObject g = null;
            int r;
            switch (obj)
            {
                case PoolObjs.zombies:

                    if (poolZombies.Count == 0)
                    {
                        r = UnityEngine.Random.Range(0, zombies.Length);
                        g = Instantiate(zombies[r], navmeshPoint.position, Quaternion.identity);
                        g.GetComponent<DestroyGameObject>().id = r;
                        g.transform.parent = transform;
                        g.SetActive(false);
                        PoolObj pObj = new PoolObj { obj = g, id = r };
                        poolZombies.Add(pObj);
                    }


                    // Any free zombie is picked at random, whatever prefab it came from.
                    r = UnityEngine.Random.Range(0, poolZombies.Count);
                    o = poolZombies[r].obj;
                    poolZombies.RemoveAt(r);
                    break;
                case PoolObjs.meats:
                    // Takes the first free meat of the requested prefab; break leaves the loop
                    // right after Remove, before the enumerator would move on over the changed
                    // list.
                    foreach (PoolObj p in poolMeats)
                    {
                        if (p.id == id)
                        {
                            o = p.obj;
                            poolMeats.Remove(p);
                            break;
                        }
                    }
                    // None of that kind left: the pool grows by one.
                    if (o == null)
                    {
                        // The new meat goes straight to the caller and joins poolMeats only once
                        // it is returned.
                        g = Instantiate(meats[id], navmeshPoint.position, Quaternion.identity);
                        g.GetComponent<DestroyGameObject>().id = id;
                        g.transform.parent = transform;
                        g.SetActive(false);
                        o = g;
                    }
                    break;
                default:
                    break;
            }
            o.SetActive(true);
            o.transform.parent = null;
            o.transform.position = position;
            o.transform.rotation = rotation;
            return o;

        }
        /// <summary>
        /// Deactivates the object, parents it under the pooler and appends it. For meats, id must
        /// be the prefab index so later takes find it. Returning the same object twice stores two
        /// entries.
        /// </summary>
        public void ReturnInPool(PoolObjs obj, GameObject go, int id)
        {
            go.SetActive(false);
            go.transform.parent = transform;
            PoolObj pObj = new PoolObj();
            pObj.obj = go;
            pObj.id = id;
            switch (obj)
            {
                case PoolObjs.zombies:
                    poolZombies.Add(pObj);
                    break;
                case PoolObjs.meats:
                    poolMeats.Add(pObj);
                    break;
                default:
                    break;
            }

        }
    }
}
