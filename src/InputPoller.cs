/*
 * Static helpers that answer menu key and gameplay action queries from a MogaController pad,
 * iCadeBinding state or Unity Input, chosen by build flags. Each Down query detects a press edge
 * by comparing the current state with an older snapshot. oldMogaState is taken in UpdateMogaState
 * just before MogaController.Instance.UpdateInput refreshes the pad. UpdateMogaState therefore has
 * to run once per step before the Moga Down checks read the result.
 */
using UnityEngine;

public class InputPoller
{
    static MogaButtonState oldMogaState;

	private bool oldMogaButton;
	private bool oldMogaJoystickUp;
	private bool oldMogaSelect;
	private bool oldMogaPerk;

	static iCadeState oldiCadeState = iCadeBinding.state;

	/// <summary>
	/// Loaded from the "JoystickUpJumps" preference in InputController.Awake. When set, the
	/// iCadeBinding JoystickUp input and the desktop AxisY threshold also count as jump.
	/// </summary>
	public static bool jumpWithJoystickUp = false;

	static Vector2 joystickMovement = Vector2.zero;
	static Vector2 oldJoystickMovement = Vector2.zero;

	static int lastFrameInputRead = -1;

	public enum ActionButtons
	{

		Left, Right, Jump, Attack, Perk, Pause

	}

	/// <summary>
	/// Menu key query. Return and Dollar share one confirm mapping, JoystickButton1 and Escape have
	/// pad or joystick equivalents, and any other key goes straight to Input.GetKeyDown. When
	/// MogaController is connected, its buttons replace the keyboard for the confirm and Escape
	/// cases.
	/// </summary>
	public static bool GetKeyDown(KeyCode kc)
	{
		switch ( kc )
		{

		case KeyCode.Return:
		case KeyCode.Dollar:
			if ( MogaController.connected ) return MogaController.buttonState.buttonA && !oldMogaState.buttonA || MogaController.buttonState.buttonSelect && !oldMogaState.buttonSelect;
			// JB0 and JB1 are named buttons that must be defined in the project's input settings,
			// or Input.GetButtonDown throws.
			if (JoyStickInputHelper.IsSHIELD || GConst.GameStickBuild || GConst.SamsungBuild ) return Input.GetButtonDown("JB0");
			return GConst.GameStickBuild ? Input.GetButtonDown( "JB3" ) : Input.GetButtonDown( "JB0" );
		case KeyCode.JoystickButton1:
			if ( GConst.GameStickBuild ) return Input.GetButtonDown( "JB3" );
			return Input.GetKeyDown( kc );
		case KeyCode.UpArrow: return MogaController.buttonState.downJoystick && !oldMogaState.downJoystick || Input.GetKeyDown( kc );
		case KeyCode.DownArrow: return MogaController.buttonState.upJoystick && !oldMogaState.upJoystick || Input.GetKeyDown( kc );
		case KeyCode.LeftArrow: return MogaController.buttonState.leftJoystick && !oldMogaState.leftJoystick || Input.GetKeyDown( kc );
		case KeyCode.RightArrow: return MogaController.buttonState.rightJoystick && !oldMogaState.rightJoystick || Input.GetKeyDown( kc );
		case KeyCode.Escape:
			if ( MogaController.connected ) return MogaController.buttonState.buttonB && !oldMogaState.buttonB;
			if (JoyStickInputHelper.IsSHIELD || GConst.GameStickBuild || GConst.SamsungBuild ) return Input.GetButtonDown( "JB1" );
			return Input.GetKeyDown( kc );
		default:
			return Input.GetKeyDown( kc );

		}
	}

	/// <summary>
	/// Press edges for iCade actions. Jump also fires on JoystickUp when jumpWithJoystickUp is set,
	/// and actions without a mapping return false.
	/// </summary>
	public static bool GetiCadeButtonDown( ActionButtons actionButton )
	{
		switch ( actionButton )
		{

		case ActionButtons.Jump: return !oldiCadeState.ButtonH && iCadeBinding.state.ButtonH || !oldiCadeState.JoystickUp && iCadeBinding.state.JoystickUp && jumpWithJoystickUp;
		case ActionButtons.Perk: return !oldiCadeState.ButtonG && iCadeBinding.state.ButtonG;
		case ActionButtons.Pause: return !oldiCadeState.ButtonA && iCadeBinding.state.ButtonA;
		default: return false;

		}
	}

	/// <summary>
	/// Each result is true only on the update where the button went from released in oldMogaState
	/// to pressed. Actions other than Jump, Perk and Pause return false.
	/// </summary>
	public static bool GetMogaButtonDown( ActionButtons actionButton )
	{
		switch ( actionButton )
		{

		case ActionButtons.Jump: return !oldMogaState.buttonB && MogaController.buttonState.buttonB;
		case ActionButtons.Perk: return !oldMogaState.buttonPerk && MogaController.buttonState.buttonPerk;
		case ActionButtons.Pause: return !oldMogaState.buttonStart && MogaController.buttonState.buttonStart;
		default: return false;

		}
	}

	/// <summary>
	/// Held state. Left and Right accept either the joystick direction or a face button.
	/// </summary>
	public static bool GetiCadeButton( ActionButtons actionButton )
	{
		switch ( actionButton )
		{

		case ActionButtons.Jump: return iCadeBinding.state.ButtonH || iCadeBinding.state.JoystickUp && jumpWithJoystickUp;
		case ActionButtons.Attack: return iCadeBinding.state.ButtonF;
		case ActionButtons.Left: return iCadeBinding.state.JoystickLeft || iCadeBinding.state.ButtonB;
		case ActionButtons.Right: return iCadeBinding.state.JoystickRight || iCadeBinding.state.ButtonD;
		default: return false;

		}
	}

	public static bool GetMogaButton( ActionButtons actionButton )
	{
		switch ( actionButton )
		{

		case ActionButtons.Jump: return MogaController.buttonState.buttonB;
		case ActionButtons.Attack: return MogaController.buttonState.buttonA;
		case ActionButtons.Left: return MogaController.buttonState.leftJoystick;
		case ActionButtons.Right: return MogaController.buttonState.rightJoystick;
		default: return false;

		}
	}

	/// <summary>
	/// Keeps the previous raw axis reading before taking a new one, so the two vectors are one call
	/// apart.
	/// </summary>
	public static void UpdateJoystickState()
	{
		oldJoystickMovement = joystickMovement;
		joystickMovement.x = Input.GetAxisRaw( "AxisX" );
		joystickMovement.y = Input.GetAxisRaw( "AxisY" );
	}

	public static void UpdateMogaState()
	{
		oldMogaState = MogaController.buttonState;
		MogaController.Instance.UpdateInput();
	}

}
