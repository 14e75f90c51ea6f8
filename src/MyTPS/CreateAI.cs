/*
 * Spawns zombies from a pool at NavMesh points inside spawn zones that lie within a distance ring
 * around the player and ahead along the camera's forward direction, and can move an existing
 * zombie into such a zone. Update counts a timer down; when it runs out, Point lists the eligible
 * zone indices and CreateAIHuman fills them. Each zone's createrCount is capped by Part, and
 * gm.currentZombie is capped by gm.maxZombie. Start must run before Point, because Start builds
 * the zone list and the squared distance limits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
namespace MyTPS
{
    [System.Serializable]
    public class Sector
    {
        public GizmoObject go;
        public float radius;
        /// <summary>
        /// Highest NavMesh y a sampled spawn point may have; Start sets it to the spawn point's
        /// height plus 2.
        /// </summary>
        public float height;
        /// <summary>
        /// Zombies placed in this zone; once it reaches Part, Point and ChangeHumanTransorm skip
        /// the zone.
        /// </summary>
        public int createrCount;
    }
    public class CreateAI : MonoBehaviour
    {
        public static CreateAI inst;
        public Camera cam;
        public float zombieTime = 1;
        float zombieTimer = 1;
        public bool createZombie = true;
        private GameManager gm;
        private PoliceManager pm;
        private StatesManager pl;
        /// <summary>
        /// Squared copies of minDistZombie and maxDistZombie, filled in Start, so Point can compare
        /// them with sqrMagnitude without a square root; for example, 20 and 200 give 400 and
        /// 40000.
        /// </summary>
        private float m_minDistZombie;
        private float m_maxDistZombie;
        public Collider checkBound;
        public float minDistZombie = 20;
        public float maxDistZombie = 200;
        public List<GizmoObject> spawnPoints;
        private int pissOfCake;
        private List<Sector> spawnSectors = new List<Sector>();
        public List<Transform> zombieList = new List<Transform>();

        /// <summary>
        /// Per-zone cap, computed on first read as gm.maxZombie / 4 with integer division, so 10
        /// gives 2. A result of 0 is recomputed on every read, and a maxZombie below 4 leaves no
        /// zone eligible.
        /// </summary>
        int Part
        {
            get
            {
                if (pissOfCake == 0)
                {
                    PartOfZombie();
                }
                return pissOfCake;
            }
        }
        void Awake()
        {
            gm = GetComponent<GameManager>();
            pm = GetComponent<PoliceManager>();
            inst = this;
        }

        void Start()
        {
            // Needs gm.player to be assigned by the time Start runs.
            pl = gm.player.GetComponent<StatesManager>();
            for (int i = 0; i < spawnPoints.Count; i++)
            {
                var s = new Sector
                {
                    go = spawnPoints[i],
                    radius = spawnPoints[i].radius,
                    height = spawnPoints[i].height + 2
                };
                spawnSectors.Add(s);
            }
            m_minDistZombie = minDistZombie * minDistZombie;
            m_maxDistZombie = maxDistZombie * maxDistZombie;
        }
        public void PartOfZombie()
        {
            pissOfCake = gm.maxZombie / 4;
        }
        /// <summary>
        /// Empties the candidate list. Each chosen zone gets 1 to 3 zombies, because the upper
        /// bound of the integer Random.Range is exclusive, while the total stays under maxZombie.
        /// </summary>
        void CreateAIHuman(List<int> i)
        {
            while (i.Count != 0)
            {
                int r = i[Random.Range(0, i.Count)];
                int t = Random.Range(1, 4);
                while (spawnSectors[r].createrCount < Part && t != 0 && gm.currentZombie < gm.maxZombie)
                {
                    // Tries up to 10 random samples per pass. A sample fails when SamplePosition
                    // finds no NavMesh within the radius or the hit lies above the zone height.
                    for (int j = 0; j < 10; j++)
                    {
                        Vector3 pos = Random.insideUnitSphere * spawnSectors[r].radius;
                        pos += spawnSectors[r].go.transform.position;
                        NavMeshHit hit;
                        // An area mask of -1 accepts every NavMesh area.
                        if (NavMesh.SamplePosition(pos, out hit, spawnSectors[r].radius, -1))
                        {
                            if (hit.position.y > spawnSectors[r].height)
                            {
                                continue;
                            }
                            t -= 1;
                            gm.currentZombie++;
                            spawnSectors[r].createrCount++;
                            GameObject go = PoolerForAI.instance.TakeFromPool(PoolObjs.zombies, hit.position, Quaternion.identity, -1);
                            go.GetComponent<ZombieAI>().Init(spawnSectors[r]);
                            zombieList.Add(go.transform);
                            if (spawnSectors[r].createrCount == Part || t == 0 || gm.currentZombie >= gm.maxZombie)
                            {
                                break;
                            }
                        }

                    }
                    // Uses up one of the zone's t slots even when no sample succeeded, so the loop
                    // ends after at most t passes even if the zone never yields a point.
                    if (t > 0) t--;
                }
                // Removes the value r, not the index. Because the list holds each zone index once,
                // each zone is tried only once per call.
                i.Remove(r);
            }
        }
        /// <summary>
        /// Returns false when no zone qualifies or every tried zone fails its 10 samples. It raises
        /// the zone's count but leaves gm.currentZombie unchanged. The agent is disabled before the
        /// transform is moved so that it does not keep the zombie at its old spot.
        /// </summary>
        public bool ChangeHumanTransorm(Transform tr)
        {
            var i = Point();
            if (i == null)
            {
                return false;
            }
            while (i.Count != 0)
            {
                int r = i[Random.Range(0, i.Count)];
                if (spawnSectors[r].createrCount >= Part)
                {
                    i.Remove(r);
                }
                else
                {
                    for (int j = 0; j < 10; j++)
                    {
                        Vector3 pos = Random.insideUnitSphere * spawnSectors[r].radius;
                        pos += spawnSectors[r].go.transform.position;
                        NavMeshHit hit;
                        if (NavMesh.SamplePosition(pos, out hit, spawnSectors[r].radius, -1))
                        {
                            if (hit.position.y > spawnSectors[r].height)
                            {
                                continue;
                            }
                            ZombieAI ai = tr.GetComponent<ZombieAI>();
                            spawnSectors[r].createrCount++;
                            ai.navAgent.enabled = false;
                            tr.position = hit.position;
                            tr.rotation = Quaternion.identity;
                            ai.Init(spawnSectors[r]);
                            return true;
                        }

                    }
                    i.Remove(r);
                }

            }
            return false;
        }

        void Update()
        {
            if (!createZombie) return;
            if (gm.currentZombie >= gm.maxZombie) return;
            // When the timer runs out, spawning is attempted and the timer is reset to zombieTime,
            // whether or not any zone qualified. The timer counts down only while spawning is on
            // and below the cap.
            if (zombieTimer <= 0)
            {
                var i = Point();
                if (i != null)
                {
                    CreateAIHuman(i);
                }
                zombieTimer = zombieTime;

            }
            else
                zombieTimer -= Time.deltaTime;
        }

        bool CheckObstacle(Vector3 pos)
        {
            RaycastHit hit;
            Vector3 d = pos - cam.transform.position;
            if (Physics.Raycast(cam.transform.position, d.normalized, out hit, d.magnitude, 1))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps zones whose squared distance from the player lies strictly between the two limits,
        /// whose count is below Part, and whose offset from the player points the same way as the
        /// camera's forward vector. It returns null instead of an empty list.
        /// </summary>
        List<int> Point()
        {
            var a = new List<int>();
            for (int i = 0; i < spawnSectors.Count; i++)
            {
                var d = spawnSectors[i].go.transform.position - gm.player.position;
                float s = d.sqrMagnitude;
                if (s < m_maxDistZombie
                    && s > m_minDistZombie
                    && spawnSectors[i].createrCount < Part
                    && Vector3.Dot(d, cam.transform.forward) > 0)
                {
                    a.Add(i);
                }
            }
            return a.Count == 0 ? null : a;
        }
    }
}
