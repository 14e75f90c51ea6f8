/*
 * Added to the taxi passenger while a fare is active. It fails the mission with a 30-second
 * cooldown if the passenger dies or its AI switches to running. Each exit path, including being
 * disabled, unsubscribes from the death event and removes the component, so the failure fires at
 * most once.
 */
using MyTPS;
using UnityEngine;


public class Passenger : MonoBehaviour
{
    AIManager aim;

    private void OnDisable()
    {
        GetComponent<StatesManager>().deathEvent -= Death;
        // Removing itself on disable means the component only lasts for one enabled span.
        Destroy(this);
    }

    private void OnEnable()
    {
        GetComponent<StatesManager>().deathEvent += Death;
        // Cached for the per-frame state check in Update. It must exist on the same object.
        aim = GetComponent<AIManager>();
    }

    void Death(bool f)
    {
        MissionController.inst.MissionFailed(30);
        GetComponent<StatesManager>().deathEvent -= Death;
        Destroy(this);
    }

    private void Update()
    {
        // A running passenger, for example one that has been scared, fails the fare just as a
        // death does.
        if (aim.aiState == AIStates.run)
        {
            MissionController.inst.MissionFailed(30);
            GetComponent<StatesManager>().deathEvent -= Death;
            Destroy(this);
        }
    }
}
