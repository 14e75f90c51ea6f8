/*
 * Blood sets a canvas group fully opaque, then a coroutine fades it by three alpha units per
 * second until it drops below 0.1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
	public class BloodScreen : MonoBehaviour
	{
		public CanvasGroup gridBlood;

		public void Blood()
		{
			StartCoroutine(BloodIE());
		}

		IEnumerator BloodIE()
		{
			gridBlood.alpha = 1;
			while (gridBlood.alpha >= 0.1f)
			{
				gridBlood.alpha -= Time.deltaTime * 3f;
				yield return null;
			}	
		}
	}
}
