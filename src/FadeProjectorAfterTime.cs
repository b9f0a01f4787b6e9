/*
 * Fades a projector's material: on each enable it waits fadeAfterThisTimeInSeconds, then lerps the
 * color from startingColor to Color.clear, and disabling puts startingColor back so a re-enabled
 * projector starts again at full alpha.
 */
using UnityEngine;
using System.Collections;

public class FadeProjectorAfterTime : MonoBehaviour {

    public float fadeAfterThisTimeInSeconds;
    public float fadingTimeAdditionalInSeconds;

    private Color initialColor;
    private Material mat;
    private Color startingColor = new Color(1f, 0.89f, 0.435f, 1f);

    void OnEnable()
    {
        if (mat == null)
        {
            // Each projector fades its own copy, not the material that the decals share.
            mat = new Material(GetComponent<Projector>().material);
            GetComponent<Projector>().material = mat;
        }

        StartCoroutine(Fade());
    }

    public void OnDisable()
    {
        if (mat != null)
        {
            mat.color = startingColor;
        }
    }

    IEnumerator Fade()
    {
        yield return new WaitForSeconds(fadeAfterThisTimeInSeconds);
        float percent = 0;
        // Example: a fade time of 2 gives fadeSpeed 0.5, so percent reaches 1 after about 2
        // seconds whatever the frame rate.
        float fadeSpeed = 1/fadingTimeAdditionalInSeconds;
        initialColor = startingColor;

        while (percent < 1)
        {
            percent += Time.deltaTime * fadeSpeed;
            mat.color = Color.Lerp(initialColor, Color.clear, percent);
            yield return null;
        }
    }
}
