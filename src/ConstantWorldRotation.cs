using UnityEngine;

/// <summary>
/// Resets the world rotation every frame, undoing any rotation inherited from parents.
/// </summary>
public class ConstantWorldRotation : MonoBehaviour {

    //used to avoid child rotation!

    public Vector3 eulerAngles = new Vector3(0, 180, 0);	
	// Update is called once per frame
	void Update () {
        transform.eulerAngles = eulerAngles;
	}
}
