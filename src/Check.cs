/*
 * Each frame, even in the editor, holds the object 0.5 units above the surface directly below it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Check : MonoBehaviour
{
	private void Update()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, Vector3.down, out hit))
		{
			transform.position = new Vector3(transform.position.x,hit.point.y + 0.5f,transform.position.z);
		}
	}
}
