using UnityEngine;
using MyTPS;
using System;
namespace MyTPS
{
    /// <summary>
    /// Has no members, so adding it to an object adds no behaviour.
    /// </summary>
    public class Progress : MonoBehaviour
    {

    }
}
