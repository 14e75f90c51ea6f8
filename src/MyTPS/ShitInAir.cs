/*
 * Flies background objects between random pairs of waypoints. When a countdown passes zero, a
 * random entry that is not already flying is placed on a random point and aimed a few points
 * further along the list. Update then moves it there and hides it on arrival.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
    public class ShitInAir : MonoBehaviour
    {

        public List<Transform> points;

        [System.Serializable]
        public class FlyObject
        {
            public GameObject obj;
            public Transform point;
            public float speed;
            public bool rotate;
            public bool flying;
        }

        public List<FlyObject> objs;
        private float timer;

        // Use this for initialization
        void Start()
        {
            // The integer overload gives a whole number of seconds from 0 to 9.
            timer = Random.Range(0, 10);
        }

        // Update is called once per frame
        void Update()
        {
            // The timer is not reset after a launch. Later frames keep picking until they land on
            // an object that is already flying, which restarts the 10-second wait.
            if (timer < 0)
            {
                int rnd = Random.Range(0, objs.Count);
                if (!objs[rnd].flying)
                {
                    StartMove(objs[rnd]);
                }
                else
                {
                    timer = 10;
                }
            }
            else
            {
                timer -= Time.deltaTime;
            }

            foreach (FlyObject obj in objs)
            {
                if (obj.flying)
                {
                    // Moves at speed × 100 units per second.
                    obj.obj.transform.position = Vector3.MoveTowards(obj.obj.transform.position, obj.point.position, Time.deltaTime * obj.speed * 100);
                    // MoveTowards returns the target exactly once it is within one step, so exact
                    // equality detects arrival.
                    if (obj.obj.transform.position == obj.point.position)
                    {
                        obj.flying = false;
                        obj.obj.SetActive(false);

                    }
                }
            }
        }

        private void StartMove(FlyObject obj)
        {
            int rnd = Random.Range(0, points.Count);
            obj.obj.transform.position = points[rnd].position;
            // Random.Range with ints excludes the maximum, so the destination is 3 or 4 points
            // ahead, wrapped. With 10 points and rnd 8, this gives index 11 or 12, which is point
            // 1 or 2.
            int rnd2 = Random.Range(rnd + 3, rnd + 5);
            obj.point = points[rnd2 % points.Count];
            if (obj.rotate)
            {
                obj.obj.transform.LookAt(obj.point);
            }
            obj.flying = true;
            obj.obj.SetActive(true);
        }
    }
}
