/*
 * Makes a panel pulse in scale between about 1 and 1.15 using unscaled time, and hides its parent
 * on a click that comes at least half a second after the panel was enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class HelpPanel : MonoBehaviour, IPointerClickHandler
{
	private bool touch;
	private RectTransform rt;
	private bool down;

	void Start()
	{
		rt = GetComponent<RectTransform>();
		down = false;
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		// Capping the step at 0.017 s stops one long frame from pushing the scale far past either
		// bound.
		if (dt > 0.017f)
		{
			dt = 0.017f;
		}

		if (rt.localScale.x < 1f)
		{
			down = false;
		}

		if (rt.localScale.x > 1.15)
		{
			down = true;
		}

		if (!down)
		{
			rt.localScale += Vector3.one * dt * 0.5f;
		}
		else
		{
			rt.localScale -= Vector3.one * dt * 0.5f;
		}
	}

	void OnEnable()
	{
		StartCoroutine(Wait());
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(0.5f);
		touch = true;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (touch)
		{
			AudioManager.inst.Click();
			transform.parent.gameObject.SetActive(false);
		}
	}
}
