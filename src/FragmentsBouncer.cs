/*
 * Scatters the object's child fragments. ExplodeFragments pushes each child that has an
 * ObjectBounceDrop outward from this object's position, adds half the extra force and an upward
 * kick of 2, and activates it. Then the parent is deactivated.
 */
using UnityEngine;

public class FragmentsBouncer : MonoBehaviour {


    Transform xForm;
    const float FORCE_MULTIPLIER = 5;
    void Awake()
    {
        xForm = transform;
    }

    public void ExplodeFragments(Vector3 additionalForce) {

        for (int i = xForm.childCount - 1; i >= 0; --i)
        {
            ObjectBounceDrop tempBounceObj = xForm.GetChild(i).GetComponent<ObjectBounceDrop>();

            if (tempBounceObj)
            {
                tempBounceObj.Bounce((tempBounceObj.collider.bounds.center - xForm.position).normalized * FORCE_MULTIPLIER
                    + additionalForce * 0.5f + Vector3.up*2f);//just to be sure

                tempBounceObj.gameObject.SetActive(true);
                tempBounceObj.enabled = true;
            }
        }

        gameObject.SetActive(false);
    }
	
}
