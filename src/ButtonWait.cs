/*
 * Keeps a button non-interactable for half a real-time second after each enable, then unlocks it.
 * Disabling locks it again and cancels any pending unlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonWait : MonoBehaviour //myTPS
{
    private Button btn;

    // Use this for initialization
    void Awake()
    {
        btn = GetComponent<Button>();
        btn.interactable = false;
    }

    void OnEnable()
    {
        StartCoroutine(Target());
    }

    IEnumerator Target()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        btn.interactable = true;
    }

    void OnDisable()
    {
        btn.interactable = false;
        StopAllCoroutines();
    }
}
