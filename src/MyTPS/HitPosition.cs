/*
 * Marks an object with the humanoid body bone it stands for.
 */
using UnityEngine;

namespace MyTPS
{
	public class HitPosition : MonoBehaviour
	{
		public HumanBodyBones bone;
	}
}
