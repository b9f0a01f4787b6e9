/*
 * Shows one of three icons in a bubble that fades in, holds for lastingTime and fades out.
 * speechBubbleActive blocks new requests until the whole cycle ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : MonoBehaviour
{
    public enum SpeechBubbleMode
    {
        ALERT,
        SHOOT,
        LOOKINGFOR
    };

    public GameObject Alert;
    public GameObject Shoot;
    public GameObject LookingFor;

    public CanvasGroup Container;

    public bool speechBubbleActive;
    public float lastingTime = 2f;
    public float fadeTime = 0.5f;

    public void ShowSpeechBubble(SpeechBubbleMode mode)
    {
        // While a bubble is running, calls are dropped, so a new mode does not replace the current
        // one.
        if (speechBubbleActive) return;

        SetMode(mode);

        StopAllCoroutines();
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        speechBubbleActive = true;
        Container.gameObject.SetActive(true);
        Container.alpha = 0f;
        while (Container.alpha < 1f)
        {
            // fadeTime acts as a rate, not a duration. At 0.5 alpha rises about 0.5 per second, so
            // the fade in takes about 2 s, then a 2 s hold, then about 2 s fading out.
            Container.alpha += Time.deltaTime * fadeTime;
            yield return null;
        }

        yield return new WaitForSeconds(lastingTime);

        while (Container.alpha > 0f)
        {
            Container.alpha -= Time.deltaTime * fadeTime;
            yield return null;
        }

        speechBubbleActive = false;
        Container.gameObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Turns all three icons off before enabling the chosen one, so only one shows at a time.
    /// </summary>
    public void SetMode(SpeechBubbleMode mode)
    {
        Alert.SetActive(false);
        Shoot.SetActive(false);
        LookingFor.SetActive(false);
        switch (mode)
        {
            case SpeechBubbleMode.ALERT:
                Alert.SetActive(true);
                break;
            case SpeechBubbleMode.SHOOT:
                Shoot.SetActive(true);
                break;
            case SpeechBubbleMode.LOOKINGFOR:
                LookingFor.SetActive(true);
                break;
        }
    }
}
