// Stand-in for the Unity 4 engine (UnityEngine): Input. The host (or a test) sets the keys, mouse,
// touches and named buttons; the game reads them as it reads a device's input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
		static readonly bool[] mouse = new bool[3];
		static readonly bool[] previousMouse = new bool[3];
		static Vector3 mousePositionValue;
		static Touch[] touches = new Touch[0];
		static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>();
		static readonly Dictionary<string, KeyCode[]> axes = new Dictionary<string, KeyCode[]>();
		static readonly Dictionary<string, float> axisValues = new Dictionary<string, float>();

		/// <summary>
		/// This is a fixed value that never changes in this stub. Unity reads the device's
		/// accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
		/// <summary>
		/// This is always LandscapeLeft in this stub. Unity reports the device's actual
		/// orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }

		public static Vector3 mousePosition { get { return mousePositionValue; } }
		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>
		/// The mouse KeyCodes (Mouse0 to Mouse2) are only in this set if SetKey put them there, so
		/// they don't follow SetMouse in this stub. In Unity, GetKey(KeyCode.Mouse0) reads the left
		/// mouse button.
		/// </summary>
		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !previousKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !keys.Contains(key) && previousKeys.Contains(key);
		}

		/// <summary>
		/// Only keys from SetKey count here. Unity's anyKeyDown is also true on the first frame of
		/// a mouse button press.
		/// </summary>
		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in keys)
					if (!previousKeys.Contains(k))
						return true;
				return false;
			}
		}

		/// <summary>
		/// SetMouse sets only the left button, so buttons 1 and 2 always read as up in this stub.
		/// Unity reports each mouse button.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return mouse[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouse[button] && !previousMouse[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !mouse[button] && previousMouse[button];
		}

		static KeyCode[] ButtonKeys(string buttonName)
		{
			KeyCode[] mapped;
			if (buttons.TryGetValue(buttonName, out mapped))
				return mapped;
			throw new ArgumentException("Input Button " + buttonName + " is not setup.");
		}

		public static bool GetButton(string buttonName)
		{
			foreach (KeyCode k in ButtonKeys(buttonName))
				if (GetKey(k))
					return true;
			return false;
		}

		public static bool GetButtonDown(string buttonName)
		{
			foreach (KeyCode k in ButtonKeys(buttonName))
				if (GetKeyDown(k))
					return true;
			return false;
		}

		// Keyboard axes snap to -1, 0 or 1; a value set by the host (a pad's stick) wins.
		public static float GetAxisRaw(string axisName)
		{
			float value;
			if (axisValues.TryGetValue(axisName, out value))
				return value;
			KeyCode[] mapped;
			if (!axes.TryGetValue(axisName, out mapped))
				throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			float result = 0f;
			if (GetKey(mapped[0])) result -= 1f;
			if (GetKey(mapped[1])) result += 1f;
			return result;
		}

		// The Input Manager's settings: a named button pressed by any of its keys, an axis by a negative and a positive key.
		public static void MapButton(string buttonName, params KeyCode[] keyCodes)
		{
			buttons[buttonName] = keyCodes;
		}

		public static void MapAxis(string axisName, KeyCode negative, KeyCode positive)
		{
			axes[axisName] = new KeyCode[] { negative, positive };
		}

		// Set by the host or a test.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		public static void SetMouse(Vector3 position, bool leftButton)
		{
			mousePositionValue = position;
			mouse[0] = leftButton;
		}

		public static void SetTouches(params Touch[] current)
		{
			touches = current;
		}

		internal static void EndFrame()
		{
			previousKeys.Clear();
			previousKeys.UnionWith(keys);
			Array.Copy(mouse, previousMouse, mouse.Length);
		}

		internal static void Reset()
		{
			keys.Clear();
			previousKeys.Clear();
			Array.Clear(mouse, 0, mouse.Length);
			Array.Clear(previousMouse, 0, previousMouse.Length);
			mousePositionValue = Vector3.zero;
			touches = new Touch[0];
			buttons.Clear();
			axes.Clear();
			axisValues.Clear();
		}
	}

	public struct Touch
	{
		int fingerIdValue;
		Vector2 positionValue;
		Vector2 deltaPositionValue;
		TouchPhase phaseValue;

		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			fingerIdValue = fingerId;
			positionValue = position;
			deltaPositionValue = deltaPosition;
			phaseValue = phase;
		}

		public int fingerId { get { return fingerIdValue; } }
		public Vector2 position { get { return positionValue; } }
		public Vector2 deltaPosition { get { return deltaPositionValue; } }
		public TouchPhase phase { get { return phaseValue; } }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345
	}
}
