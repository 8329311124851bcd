/*
 * Replays the Animation from its start whenever the object is enabled, and deactivates the object
 * once the clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class AutoAnimationPlayer : MonoBehaviour {

    Animation anim;

    void Awake()
    {
        anim = animation;
    }

    void OnEnable()
    {
        if (anim)
        {
            anim.Rewind();
            anim.Play();

            // Restarting the coroutine by name leaves a single pending hide timer if the object is
            // re-enabled before the last one fired.
            StopCoroutine("HideObjectAfterAnimationCompletes");
            StartCoroutine("HideObjectAfterAnimationCompletes");
        }
    }

    IEnumerator HideObjectAfterAnimationCompletes()
    {
        yield return new WaitForSeconds(anim.clip.length);
        gameObject.SetActive(false);
    }
}
