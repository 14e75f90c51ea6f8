/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using MyTPS;
namespace MyTPS
{
    public class PoliceManager : MonoBehaviour
    {

    }
}
