using UnityEngine;
using System;

/// <summary>
/// On-screen gameplay button that turns PC button input or touches inside its screen rectangle into
/// begin, held and finished events.
/// </summary>
public class GamePlayButton : MonoBehaviour
{
	//call these to enact behaviour on button press
	public event EventHandler onButtonPressed; //Button is pressed gets call back each frame.
	/// <summary>
	/// Subscribers get null sender and null args from every raise in this class.
	/// </summary>
	public event EventHandler onButtonPressedBegin; //Button pressed event, called once when button is first pressed.			
	public event EventHandler onFinishedPressingButton;
	
	private bool pressingButton;
	private string inputName;
	private Rect buttonPixelBoundaries;
	private Transform xForm;

	void Awake ()
	{
		xForm = transform;
	}

	void Start()
	{
		// The object name doubles as the Input axis name, so renaming the object in the scene
		// changes which input it answers to.
		inputName = name;		
	}
		
	void OnEnable()
	{
		//setPosition reads from prefs (may have changed since awake)
		SetPosition ();
	}
		
	public void SetPosition ()
	{
		// The current viewport position is the fallback when no saved position exists yet for this
		// name.
		Vector3 viewPos = Camera.main.WorldToViewportPoint (xForm.position);
		Vector2 prefPoz;
		//load the position settings (so that they are persistent from previous sessions
		prefPoz.x = PrefsWriter.GetValue <float> (name + "_X", viewPos.x);
		// Saved coordinates are viewport units, 0 to 1 across the screen, so the layout survives
		// resolution changes.
		prefPoz.y = PrefsWriter.GetValue <float> (name + "_Y", viewPos.y);
		//apply them to the game
		transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (prefPoz.x, prefPoz.y, -Camera.main.transform.position.z + xForm.position.z));
		//calculate the pixel based boundaries for touch input
		buttonPixelBoundaries = Camera.main.ColliderRectangleBoundaries(collider);
	}
		
	void Update ()
	{
		ConditionalCompile.UpdateGamePlayButton (this);
	}
	//same event calls (execept the touch event) for pc, bend it to use the same events as the controller and GUI.
	public bool UpdatePC ()
	{
		//if the player has set up delegate objects and used the Input mangaer to give this button an input
		bool isPressedDown = false;
		// Held and finished events fire only when both have subscribers, so one without the other
		// gets neither.
		if ((onButtonPressed != null) && (onFinishedPressingButton != null)) {
			if (Input.GetButton (inputName)) {
				onButtonPressed (null, null);
				pressingButton = true;
				isPressedDown = true;
			} else if (pressingButton) {
				pressingButton = false;
				onFinishedPressingButton (null, null);
			}
		}
		// Check for event subscribers first before firing events
		// Bugfix Issue 308226
		if (onButtonPressedBegin != null && Input.GetButtonDown (inputName)) {
			if (onButtonPressedBegin != null) {
				onButtonPressedBegin (null, null);
				isPressedDown = true;
			}
		}
		return isPressedDown;
	}

	public void UpdateTouch ()
	{
		// With no touches at all, a button still marked as pressed gets its finished event here.
		if (InputGUI.touches.Count > 0) {
			foreach (TouchGUI touch in InputGUI.touches) {
				//if the touch is inside the boundaries of the button, and there are events connected to this button
				if (buttonPixelBoundaries.Contains (touch.position)) {	
					switch (touch.phase) {
					case TouchPhase.Began:
						if (onButtonPressedBegin != null) {
							onButtonPressedBegin (null, null);
						}
						break;
					//finished
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						//..call special onfinished event
						if (onFinishedPressingButton != null) {
							onFinishedPressingButton (null, null);
						}
						pressingButton = false;
						break;
					// Moved and Stationary land here and count as held, so a finger sliding onto
					// the button starts it without a begin event.
					default:
						if (onButtonPressed != null) {
							onButtonPressed (null, null);
						}
						pressingButton = true;
						break;
					}
				}
			}
		} else if (pressingButton) {
			if (onFinishedPressingButton != null) {
				onFinishedPressingButton (null, null);
			}
			pressingButton = false;
		}
	}
}
