/*
 * Spawns the prefab at this object's position and rotation and starts its AIManager mission with
 * fixed arguments.
 */
using UnityEngine;
using MyTPS;

public class IKExample : MonoBehaviour
{
    public GameObject pref;

    private void Start()
    {
        GameObject you =Instantiate(pref, transform.position, transform.rotation); 
        you.GetComponent<AIManager>().InitMission(false, null, 0, false);
    }
}
