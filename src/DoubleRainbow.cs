/*
 * Plays a two-part rainbow effect. Animate restarts the object and runs a sequence that starts the
 * first cloud animation and its texture scroll, waits 0.4 seconds, starts the second, and hides
 * the whole object 1.4 seconds later. Each scroll coroutine slides a rainbow texture's horizontal
 * offset for one second and then hides its cloud.
 */
using UnityEngine;
using System.Collections;

public class DoubleRainbow : MonoBehaviour {

    private const float ANIMATION_LENGTH = 1f;
    public Renderer[] RainbowRenderer;
    public Animation[] CloudAnimation; 

    public void Animate()
    {
       
        // Toggling the object off and on after stopping coroutines resets it before the sequence
        // starts again.
        StopAllCoroutines();
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        StartCoroutine(AnimateDoubleRainbow());
    }

    IEnumerator AnimateDoubleRainbow()
    {
       
        //activate objects and start the animation
        if (CloudAnimation[0])
        {
            CloudAnimation[0].gameObject.SetActive(true);
            CloudAnimation[0].Play();

            StartCoroutine(AnimateUVs(0));
        }

        yield return new WaitForSeconds(0.4f);

        if (CloudAnimation[1])
        {
            CloudAnimation[1].gameObject.SetActive(true);
            CloudAnimation[1].Play();

            StartCoroutine(AnimateUVs(1));
        }

        yield return new WaitForSeconds(1.4f);

        gameObject.SetActive(false);

    }

    IEnumerator AnimateUVs(int rainbowIndex)
    {
        float timer = ANIMATION_LENGTH;

        while(timer > 0)
        {
            // Progress runs from 0 to 1 as the timer falls, so the offset goes from 0.48 toward
            // about -0.505; at half time it is about -0.012.
            float xOffset = Mathf.Lerp(0.48f, -0.5048528f, 1f - timer / ANIMATION_LENGTH);
            RainbowRenderer[rainbowIndex].material.SetTextureOffset("_MainTex", new Vector2(xOffset, 0));

            timer -= Time.deltaTime;
            yield return null;

        }

        if (CloudAnimation[rainbowIndex])
        {
            CloudAnimation[rainbowIndex].gameObject.SetActive(false);
        }
    }

   
}
