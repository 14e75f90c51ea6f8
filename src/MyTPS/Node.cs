using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// A point of a road route; an AI vehicle drives on from here to nextNode.
    /// </summary>
    public class Node : MonoBehaviour
    {
        public Transform nextNode;
    }
}
