using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MyTPS
{
    /// <summary>
    /// Clears or pools enemies, gore and debris once they are out of sight or far from the player,
    /// and keeps the spawn and zombie counts in step with each removal.
    /// </summary>
    public class DestroyGameObject : MonoBehaviour
    {
        [HideInInspector] public float anotherDist;
        public GameObject myRoot;
        public float clearDistance = 150;
        public Renderer myBody;
        public Renderer body2;
        public bool human;
        public bool meats;
        public bool wreckage;
        public bool destroyObject;
        StatesManager sm;
        ZombieAI zai;
        [HideInInspector] public float dis;
        [HideInInspector] public bool wait;
        [HideInInspector] public int id;

        void Start()
        {
            sm = GetComponent<StatesManager>();
            zai = GetComponent<ZombieAI>();

            // Squared, so Update can compare against sqrMagnitude without a square root; 150 gives
            // 22500.
            dis = clearDistance * clearDistance;
            // The fallback runs only when both are unassigned; with myRoot set, myBody stays as
            // set in the inspector.
            if (myBody == null && myRoot == null) //if not assigned on inspector, get the main body
            {
                myBody = GetComponent<Renderer>();
            }
        }

        void OnDisable()
        {
            // Pooled objects are disabled and re-enabled, so the pending delay must stop and wait
            // must reset; each enable then waits a full second again.
            StopAllCoroutines();
            wait = false;
        }

        void OnEnable()
        {
            StartCoroutine(Wait());
        }

        public IEnumerator Wait()
        {
            yield return new WaitForSeconds(1);
            wait = true;
        }

        void Update()
        {
            // Without a player there is no distance to measure.
            if (GameManager.instance.player == false)
                return;

            if (wait == false) //to fix a bug where the gameobject appear in a frame and need to wait until renderer go visible
                return;

            Vector3 v = GameManager.instance.player.transform.position - transform.position;
            float sqrM = v.sqrMagnitude;

            // Return right after, so a body marked for destruction runs none of the checks below.
            if (GameManager.instance.needDestroyBody && human == true) //this is a request from the GameManager when the zombie count is too high
            {                                                          //it request to destroy zombie bodies for performance (working together with BodyDestroyerSettings.cs)
                zai.spawnPoint.createrCount -= 1;                      //reduce one on a active zombie count
                GameManager.instance.currentZombie -= 1;               //to be available for the system of body destruction, in a normally situation it's not necessary to do that
                GameManager.instance.TooManyZombie();                  //work together with GameManager.cs, it maintain the body destruction for the next frames
                zai.DisconnectEvents();                                //override zombie AI
                CreateAI.inst.zombieList.Remove(transform);            // remove from the zombieList
                Destroy(gameObject);                                   // i think you understood what happens here :)
                return;  //return to avoif the the system take more than one zombie for each frame
            }

            // 100 is a squared distance, so a dead zombie out of view despawns beyond 10 units.
            if (sm && zai && sm.states.isDead && myBody.isVisible == false && sqrM > 100)
            { // i reduced the distance for better behaviour (100), the zombie die will despawn faster

                zai.spawnPoint.createrCount -= 1;
                GameManager.instance.currentZombie -= 1;
                CreateAI.inst.zombieList.Remove(transform);
                if (destroyObject)
                {
                    Destroy(gameObject);
                }
                else
                {
                    zai.DisconnectEvents();
                    PoolerForAI.instance.ReturnInPool(PoolObjs.zombies, myRoot, id); //this is how the system of pool works, return to a pool instead destroy
                }
                return;
            }

            // A positive dot means the player lies further along the camera's facing than this
            // object, so only objects behind the view are cleared.
            if (sqrM > dis && Vector3.Dot(v, CreateAI.inst.cam.transform.forward) > 0)
            {
                if (wreckage)
                {
                    Destroy(gameObject);
                }

                if (meats)
                {
                    if (destroyObject)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        PoolerForAI.instance.ReturnInPool(PoolObjs.meats, myRoot, id);
                        return;
                    }
                }

                if (human)
                {
                    zai.spawnPoint.createrCount -= 1;
                    if (destroyObject)
                    {
                        GameManager.instance.currentZombie -= 1;
                        CreateAI.inst.zombieList.Remove(transform);
                        Destroy(gameObject); //just destroy without pooling
                    }
                    else
                    {
                        // When another zombie takes over this transform, this one is kept and only
                        // createrCount is reduced.
                        bool b = CreateAI.inst.ChangeHumanTransorm(transform); //before destroy, this function check if have another zombie in the camera frustum
                        if (!b)                                                //to transfer this position to him
                        {
                            GameManager.instance.currentZombie -= 1;
                            CreateAI.inst.zombieList.Remove(transform);
                            zai.DisconnectEvents();
                            PoolerForAI.instance.ReturnInPool(PoolObjs.zombies, myRoot, id);
                        }
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Same removal as Update, minus the distance, visibility and delay checks. The dead state
        /// is checked first, so a dead zombie is always counted and removed as a zombie.
        /// </summary>
        public void Pooling()
        {
            if (sm && zai && sm.states.isDead)
            {
                zai.spawnPoint.createrCount -= 1;
                GameManager.instance.currentZombie -= 1;
                CreateAI.inst.zombieList.Remove(transform);
                if (destroyObject)
                {
                    Destroy(gameObject);
                }
                else
                {
                    zai.DisconnectEvents();
                    PoolerForAI.instance.ReturnInPool(PoolObjs.zombies, myRoot, id); //this is how the system of pool works, return to a pool instead destroy
                }
                return;
            }

            if (wreckage)
            {
                Destroy(gameObject);
            }

            if (meats)
            {
                if (destroyObject)
                {
                    Destroy(gameObject);
                }
                else
                {
                    PoolerForAI.instance.ReturnInPool(PoolObjs.meats, myRoot, id); //this is how the system of pool works, return to a pool instead destroy
                }
                return;
            }

            if (human)
            {
                zai.spawnPoint.createrCount -= 1;
                GameManager.instance.currentZombie -= 1;
                CreateAI.inst.zombieList.Remove(transform);
                if (destroyObject)
                {
                    Destroy(gameObject); //just destroy without pooling
                }
                else
                {
                    zai.DisconnectEvents();
                    PoolerForAI.instance.ReturnInPool(PoolObjs.zombies, myRoot, id);
                }
                return;
            }
        }
    }
}
