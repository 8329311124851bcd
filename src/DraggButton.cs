using UnityEngine;

/// <summary>
/// One of the on-screen controls in the button layout editor (GUILayoutCreator): a touch that
/// begins on it drags it along until it lifts. Its name is the control's (arrowLeft, jumpButton, ...).
/// </summary>
public class DraggButton : MonoBehaviour
{
	int finger = -1;
	Vector2 lastPosition;

	void Update()
	{
		Camera cam = Camera.main;
		if (!cam)
			return;
		int touches = ConditionalCompile.InputTouchCount();
		for (int i = 0; i < touches; i++)
		{
			TouchGUI touch = ConditionalCompile.GetTouch(i);
			if (touch.phase == TouchPhase.Began && finger < 0 && cam.ColliderRectangleBoundaries(collider).Contains(touch.position))
			{
				finger = touch.fingerId;
				lastPosition = touch.position;
			}
			else if (touch.fingerId == finger)
			{
				// The screen move, turned into a world move at the control's depth.
				float depth = cam.WorldToScreenPoint(transform.position).z;
				transform.position += cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, depth)) - cam.ScreenToWorldPoint(new Vector3(lastPosition.x, lastPosition.y, depth));
				lastPosition = touch.position;
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					finger = -1;
			}
		}
	}
}
