using UnityEngine;

namespace Host
{
	/// <summary>
	/// The Input Manager's settings: the named buttons and axes that the game reads, on the keys of
	/// a desktop keyboard (the JB buttons on a pad's buttons too). Engine.Reset clears them, so the
	/// start and each test's world set them after it.
	/// </summary>
	public static class InputSettings
	{
		public static void Apply()
		{
			// A pad's stick: up is negative, so the up arrow jumps when "joystick up jumps" is on.
			Input.MapAxis("AxisX", KeyCode.LeftArrow, KeyCode.RightArrow);
			Input.MapAxis("AxisY", KeyCode.UpArrow, KeyCode.DownArrow);
			Input.MapButton("Left", KeyCode.A);
			Input.MapButton("Right", KeyCode.D);
			Input.MapButton("Attack", KeyCode.X, KeyCode.LeftControl);
			Input.MapButton("Jump", KeyCode.Space);
			Input.MapButton("Slowdown Perk", KeyCode.Z);
			Input.MapButton("JB0", KeyCode.Return, KeyCode.JoystickButton0);
			Input.MapButton("JB1", KeyCode.Escape, KeyCode.JoystickButton1);
			Input.MapButton("JB3", KeyCode.JoystickButton3);
		}
	}
}
