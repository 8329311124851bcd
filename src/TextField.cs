using UnityEngine;

/// <summary>
/// A one-line text entry (the server's IP): a tap on it gives it the focus, a tap elsewhere takes
/// it away; while focused, typed characters are added and Backspace takes the last one off. The
/// text shows on textMesh.
/// </summary>
public class TextField : MonoBehaviour
{
	public TextMesh textMesh;

	bool focused;

	public string Text
	{
		get { return textMesh.text; }
		set { textMesh.text = value; }
	}

	void Update()
	{
		Camera cam = Camera.main;
		if (ConditionalCompile.InputTouchCount() > 0 && cam)
		{
			TouchGUI touch = ConditionalCompile.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
				focused = cam.ColliderRectangleBoundaries(collider).Contains(touch.position);
		}
		if (!focused)
			return;
		string text = Text ?? string.Empty;
		if (Input.GetKeyDown(KeyCode.Backspace) && text.Length > 0)
			text = text.Substring(0, text.Length - 1);
		// A printable key's code is its character's.
		for (int c = (int)KeyCode.Space; c < (int)KeyCode.Delete; c++)
			if (Input.GetKeyDown((KeyCode)c))
				text += (char)c;
		for (int d = 0; d < 10; d++)
			if (Input.GetKeyDown(KeyCode.Keypad0 + d))
				text += d;
		if (Input.GetKeyDown(KeyCode.KeypadPeriod))
			text += ".";
		Text = text;
	}
}
