using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A menu button: its collider, seen through the camera, gives its area on screen. A touch (or a
/// mouse press) that begins and ends inside the area raises clicked, while the button is enabled
/// and active; so does a key in pollForKeys. A touch that also falls inside an active button of
/// excludeButtons (a pop-up lying over this one) is left to that button.
/// </summary>
public class Button : MonoBehaviour
{
	public static Button focusedButton;

	public event EventHandler clicked;

	public List<Button> excludeButtons = new List<Button>();
	public List<Button> downNeighbours = new List<Button>();
	public List<KeyCode> pollForKeys = new List<KeyCode>();

	// Scale of a selected button over its normal scale, for button navigation.
	public float selectedScale = 1.1f;

	Rect boundaries;
	bool fixedBoundaries;
	bool pressed;
	int pressedFinger;
	bool selected;
	Vector3 normalScale;
	// The frame in which focus last moved or a focused button was pressed, so that one key press
	// acts once.
	static int navigatedFrame = -1;

	public bool Selected
	{
		set
		{
			selected = value;
			if (value)
				focusedButton = this;
		}
	}

	// Set from outside when the button's camera is not on (the pause menu); kept until
	// ComputeRectangleBoundaries is called again.
	public Rect ButtonPixelBoundaries
	{
		set
		{
			boundaries = value;
			fixedBoundaries = true;
		}
	}

	// The label, also while the button's menu is hidden.
	public virtual TextMesh buttonText
	{
		get
		{
			TextMesh[] texts = GetComponentsInChildren<TextMesh>(true);
			return texts.Length > 0 ? texts[0] : null;
		}
	}

	protected virtual void Awake()
	{
		normalScale = transform.localScale;
	}

	public void ComputeRectangleBoundaries()
	{
		fixedBoundaries = false;
		Camera cam = Camera.main;
		if (cam && collider)
			boundaries = cam.ColliderRectangleBoundaries(collider);
	}

	public void UpdateAppearanceBasedOnSelected()
	{
		// Before Awake (an inactive button) its scale is still the normal one.
		if (normalScale == Vector3.zero)
			normalScale = transform.localScale;
		transform.localScale = selected ? normalScale * selectedScale : normalScale;
	}

	bool Hits(Vector2 position)
	{
		if (!fixedBoundaries)
			ComputeRectangleBoundaries();
		if (!boundaries.Contains(position))
			return false;
		foreach (Button other in excludeButtons)
			if (other && other.enabled && other.gameObject.activeInHierarchy && other.Hits(position))
				return false;
		return true;
	}

	protected virtual void Update()
	{
		int touches = ConditionalCompile.InputTouchCount();
		for (int i = 0; i < touches; i++)
		{
			TouchGUI touch = ConditionalCompile.GetTouch(i);
			if (touch.phase == TouchPhase.Began && Hits(touch.position))
			{
				pressed = true;
				pressedFinger = touch.fingerId;
			}
			else if (pressed && touch.fingerId == pressedFinger && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
			{
				pressed = false;
				if (touch.phase == TouchPhase.Ended && Hits(touch.position))
					OnClicked();
			}
		}
		foreach (KeyCode key in pollForKeys)
			if (Input.GetKeyDown(key))
			{
				OnClicked();
				break;
			}
		if (focusedButton == this && selected && ConditionalCompile.UseButtonNavigation && navigatedFrame != Time.frameCount)
			Navigate();
	}

	// A pad or keys drive the focused button: confirm presses it, down moves the focus to the
	// first usable button of downNeighbours.
	void Navigate()
	{
		if (InputPoller.GetKeyDown(KeyCode.Return))
		{
			navigatedFrame = Time.frameCount;
			OnClicked();
		}
		else if (InputPoller.GetKeyDown(KeyCode.DownArrow))
			foreach (Button next in downNeighbours)
				if (next && next.enabled && next.gameObject.activeInHierarchy)
				{
					navigatedFrame = Time.frameCount;
					Selected = false;
					UpdateAppearanceBasedOnSelected();
					next.Selected = true;
					next.UpdateAppearanceBasedOnSelected();
					break;
				}
	}

	protected virtual void OnClicked()
	{
		if (clicked != null)
			clicked(this, EventArgs.Empty);
	}
}
