/*
 * Bridges the game to an Android game controller through a Java Controller object reached over
 * JNI. The first instance to wake fetches that object, initializes and resumes it, and survives
 * scene loads; copies in later scenes destroy themselves. Each frame Update polls the connection
 * state. Only when that state changes does it flip the static connected flag and call the current
 * scene's slide-open or slide-close handler, the same handlers the slider uses. Gameplay code
 * calls UpdateInput to copy buttons and axes into the static buttonState.
 */
using System;
using UnityEngine;

public class MogaController : MonoBehaviour {
	// Constant integer values that define moga actions and key events.
	public const int ACTION_DOWN = 0;
	public const int ACTION_UP = 1;
	// Constant truth values.
	public const int ACTION_FALSE = 0;
	public const int ACTION_TRUE = 1;
	// Constant values that define a moga connection state.
	public const int ACTION_DISCONNECTED = 0;
	public const int ACTION_CONNECTED = 1;
	public const int ACTION_CONNECTING = 2;
	// Constant vlaues that define a moga selected version.
	public const int ACTION_VERSION_MOGA = 0;
	public const int ACTION_VERSION_MOGAPRO = 1;
	// Android key event codes.
	public const int KEYCODE_DPAD_UP = 19;
	public const int KEYCODE_DPAD_DOWN = 20;
	public const int KEYCODE_DPAD_LEFT = 21;
	public const int KEYCODE_DPAD_RIGHT = 22;
	public const int KEYCODE_BUTTON_A = 96;
	public const int KEYCODE_BUTTON_B = 97;
	public const int KEYCODE_BUTTON_X = 99;
	public const int KEYCODE_BUTTON_Y = 100;
	public const int KEYCODE_BUTTON_L1 = 102;
	public const int KEYCODE_BUTTON_R1 = 103;
	public const int KEYCODE_BUTTON_START = 108;
	public const int KEYCODE_BUTTON_SELECT = 109;
	// Info values that may be returned by GetInfo().
	public const int INFO_KNOWN_DEVICE_COUNT = 1;
	public const int INFO_ACTIVE_DEVICE_COUNT = 2;
	// Axes values that may be returned by GetAxisValue().
	public const int AXIS_X = 0;
	public const int AXIS_Y = 1;
	public const int AXIS_Z = 11;
	public const int AXIS_RZ = 14;
	// State values that may be returned by GetState().
	public const int STATE_CONNECTION = 1;
	public const int STATE_POWER_LOW = 2;
	public const int STATE_SELECTED_VERSION = 4;

	/// <summary>
	/// Shared by every wrapper below; it must be set by _internalInit in the first Awake before any
	/// wrapper is called.
	/// </summary>
	private static AndroidJavaObject mController;
	
	public static MogaController Instance { get { return _instance; } }
	/// <summary>
	/// Static so it outlives scene loads; Update notifies handlers only when the polled state
	/// differs from it.
	/// </summary>
	public static bool connected = false;
	public static MogaButtonState buttonState;

	private static MogaController _instance;

    private int originalScreenTimeout;
	private bool mogaPro;

	public bool Pro { get { return mogaPro; } }
	
	// Acquire a shared instance of the Controller.
	private static AndroidJavaObject getInstance(AndroidJavaObject activity) {
		using(var controllerClass = new AndroidJavaClass("com.bda.controller.Controller")) {
			return controllerClass.CallStatic<AndroidJavaObject>("getInstance", activity);
		}
	}

	//This handles initializing the shared Activity and Controller
	private static void _internalInit() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		mController = getInstance(activity);
	}
	
	void Update()
	{
        if(getState(STATE_CONNECTION) == ACTION_CONNECTED)
        {
            if(!connected)
            {
				// Read once per connection, when the state first turns connected.
				mogaPro = getState(STATE_SELECTED_VERSION) == ACTION_VERSION_MOGAPRO;
				
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
                // Whichever view exists gets the notification: the main menu if its instance is
                // set, otherwise the gameplay controller.
                if (MainMenuView.Instance != null)
                {
                    MainMenuView.Instance.OnPhoneSlidOpen(null, null);
                }
                else
                {
                    GamePlayController.Instance.OnPhoneSlidOpen(null, null);
                }

                connected = true;
            }
        }
        else
        {
            if(connected)
            {
                if (MainMenuView.Instance != null)
                {
                    MainMenuView.Instance.OnPhoneSlidClose(null, null);
                }
                else
                {
                    GamePlayController.Instance.OnPhoneSlidClose(null, null);
                }

                connected = false;
            }
        }
	}
	
	void Awake()
	{	
		// Runs before the duplicate check, so a copy placed in a new scene still tells that
		// scene's view about a controller that stayed connected across the load, even though the
		// copy then destroys itself.
		if(connected)
		{
			if (MainMenuView.Instance != null)
			{
				MainMenuView.Instance.OnPhoneSlidOpen(null, null);
			}
			else
			{
				GamePlayController.Instance.OnPhoneSlidOpen(null, null);
			}
		}
		
		// Only the first instance initializes the Java side and becomes the kept one.
		if(_instance == null)
		{
			_internalInit();
			init();
			
			_instance = this;
			_instance.onResume();
		}
		else if(_instance != this)
		{
			// The scene brought its own; the one kept across scenes stays the only one.
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Forwards pause and resume to the Java controller through the kept instance.
	/// </summary>
	void OnApplicationPause(bool pause)
	{	
		if(_instance)
		{
			if(pause)
				_instance.onPause();
            else
                _instance.onResume();
		}
	}
	
    void OnDestroy()
    {
		DebugMuffin.LogBari("destroying");
		// Duplicates return here, so only the kept instance shuts the Java side down, restores the
		// system sleep timeout and clears _instance so a later Awake initializes again.
		if (_instance != this)
			return;
		
        if (_instance != null)
        {
            _instance.exit();
        }

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        _instance = null;
    }


	// Wrapper functions for java side.
	public bool init() {
		// Each wrapper calls the Java method of the same name on mController and returns its
		// result.
		return mController.Call<bool>("init");
	}
	public void exit() {
		mController.Call("exit");
	}
	public float getAxisValue(int axis) {
		return mController.Call<float>("getAxisValue", axis);
	}
	public int getKeyCode(int keyCode) {
		return mController.Call<int>("getKeyCode", keyCode);
	}
	public int getInfo(int info) {
		return mController.Call<int>("getInfo", info);
	}
	public int getState(int state) {
		return mController.Call<int>("getState", state);
	}
	public void onPause() {
		mController.Call("onPause");
	}
	public void onResume() {
		mController.Call("onResume");
	}
	
	public void UpdateInput()
	{
		if(connected)
		{
			// getKeyCode returns ACTION_DOWN, which is 0, while the key is held.
			buttonState.buttonA = getKeyCode(KEYCODE_BUTTON_A) == ACTION_DOWN;
			buttonState.buttonB = getKeyCode(KEYCODE_BUTTON_B) == ACTION_DOWN;
			buttonState.buttonSelect = getKeyCode(KEYCODE_BUTTON_SELECT) == ACTION_DOWN;
			buttonState.buttonStart = getKeyCode(KEYCODE_BUTTON_START) == ACTION_DOWN;
			buttonState.buttonPerk = getKeyCode(KEYCODE_BUTTON_R1) == ACTION_DOWN;
			// Axes use a dead zone of 0.1 on each side: an AXIS_X of -0.5 sets leftJoystick, while
			// -0.05 leaves it to the D-pad or AXIS_Z.
			buttonState.leftJoystick = (getAxisValue(AXIS_X) < -0.1f || getKeyCode(KEYCODE_DPAD_LEFT) == ACTION_DOWN || getAxisValue(AXIS_Z) < -0.1f);
			buttonState.rightJoystick = (getAxisValue(AXIS_X) >  0.1f || getKeyCode(KEYCODE_DPAD_RIGHT) == ACTION_DOWN || getAxisValue(AXIS_Z) >  0.1f);
			// upJoystick takes positive Y, the DPAD_DOWN key or positive RZ; downJoystick takes
			// the opposite three.
			buttonState.upJoystick = (getAxisValue(AXIS_Y) >  0.1f || getKeyCode(KEYCODE_DPAD_DOWN) == ACTION_DOWN || getAxisValue(AXIS_RZ) >  0.1f);
			buttonState.downJoystick = (getAxisValue(AXIS_Y) < -0.1f || getKeyCode(KEYCODE_DPAD_UP) == ACTION_DOWN || getAxisValue(AXIS_RZ) < -0.1f);
		}
	}
	
	/// <summary>
	/// Resolves setListener by its explicit JNI signature, which takes a ControllerListener and an
	/// Android Handler, and calls it on the raw Java object.
	/// </summary>
	public void setListener(AndroidJavaObject listener, AndroidJavaObject handler) {
		IntPtr method = AndroidJNI.GetMethodID(mController.GetRawClass(), "setListener", "(Lcom/bda/controller/ControllerListener;Landroid/os/Handler;)V");	
		object[] jParams = new object[] { listener, handler };
		jvalue[] jArgs = AndroidJNIHelper.CreateJNIArgArray(jParams);
		AndroidJNI.CallVoidMethod(mController.GetRawObject(), method, jArgs);
		// Releases the JNI arguments made by CreateJNIArgArray once the call returns.
		AndroidJNIHelper.DeleteJNIArgArray(jParams, jArgs);
	}
}
