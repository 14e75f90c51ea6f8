/*
 * When enabled, types a closing message onto a Text one character every 0.02 real seconds. A click
 * after a 0.3 s delay shows the full text at once. A later click, allowed 0.3 s after that, hides
 * the parent object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FinalPanel : MonoBehaviour, IPointerClickHandler
{
    public Text text;

    private bool touch;
    private bool touch2;
    string text1 = "    But it's only begining. Open for youself this city with different jobs, secrets and people. Maybe story of the game is ended, but not your.\n\n Thank You for plaing, wait for updates,\nsee you soon.";

    private void OnEnable()
    {
        touch2 = false;
        StartCoroutine(Wait(true));
        // Started by name so OnPointerClick can stop it with StopCoroutine using the same string.
        StartCoroutine("AnimateText");
    }

    IEnumerator Wait(bool value)
    {
        yield return new WaitForSeconds(0.3f);
        if (value)
        {
            touch = true;
        }
        else
        {
            touch2 = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // touch is cleared so the first click is handled once, and touch2 is set only by the
        // second delay, so the same click cannot also close the panel.
        if (touch)
        {
            touch = false;
            StartCoroutine(Wait(false));
            StopCoroutine("AnimateText");
            text.text = text1;
        }
        if(touch2)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    IEnumerator AnimateText()
    {
        int i = 0;
        text.text = string.Empty;

        while (i < text1.Length)
        {
            text.text += text1[i++];
            yield return new WaitForSecondsRealtime(.02f);
        }
    }
}
