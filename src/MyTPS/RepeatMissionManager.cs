/*
 * Declares RepeatMissionManager, a MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace MyTPS
{
    public class RepeatMissionManager : MonoBehaviour
    {
    }
}
