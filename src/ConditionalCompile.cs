/*
 * Static helpers that answer platform questions for the game: mouse input shaped like touch input,
 * stored purchase flags, device, screen and network queries, and a one-time analytics post.
 * Gameplay input goes through UpdateGamePlayInput, which tries keys, then the controller, then
 * touch. The CheckForPhoneSlidedStatus coroutine fetches the Android configuration into
 * currentConfig, then rewrites the shared psPhoneSlided flag once per real-time second.
 * PSPhoneSlided and UseButtonNavigation read that flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class ConditionalCompile
{
	/// <summary>
	/// A held or just-released left or right mouse button counts as one touch, so mouse play takes
	/// the single-finger path; otherwise the real touch count is returned.
	/// </summary>
	public static int InputTouchCount()
	{
		//then we're in a computer scenario!
		if(Input.GetMouseButton(0) || Input.GetMouseButton(1) ||
		   Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			return 1;
		}
		
		return Input.touchCount;
	}

	public static void UpdateMouseCursorGUITexture(GUITexture mouseCursor)
	{
		if(!mouseCursor) return;
	
		Vector3 pos = Input.mousePosition;
       	pos.x = Mathf.Clamp(pos.x, 0, Screen.width);
        pos.y = Mathf.Clamp(pos.y, 0, Screen.height);
		
		// Places the texture relative to the clamped pointer: with a 32-pixel-high inset and the
		// pointer at (100, 200), the rect starts at x 79 and y 173, so it spans y 173 to 205 and
		// keeps its width and height.
		mouseCursor.pixelInset = new Rect(pos.x-21, pos.y - (mouseCursor.pixelInset.height-5), mouseCursor.pixelInset.width, mouseCursor.pixelInset.height);
	}
	
	/// <summary>
	/// Builds a TouchGUI from touch aID, or from the mouse when there are no touches and aID is 0;
	/// in that case aID also picks mouse button 0.
	/// </summary>
	public static TouchGUI GetTouch(int aID)
	{
		TouchGUI myTouch;
	
		myTouch = new TouchGUI();
		if(Input.touchCount == 0 && aID == 0)
		{
			myTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			myTouch.fingerId = 0;
			// Without a press or hold this mouse touch reports Ended, and its delta stays zero, so
			// callers see no mouse movement.
			myTouch.phase = TouchPhase.Ended;
			myTouch.deltaPosition = Vector2.zero;
			if(Input.GetMouseButtonDown(aID))
			{
				myTouch.phase = TouchPhase.Began;
			}
			else if(Input.GetMouseButton(aID))
			{
				myTouch.phase = TouchPhase.Moved;
			}
		}
		else
		{
			Touch IOSTouch = Input.GetTouch(aID);
			myTouch.position = IOSTouch.position;
			myTouch.phase = IOSTouch.phase;
			myTouch.fingerId = IOSTouch.fingerId;
			myTouch.deltaPosition = IOSTouch.deltaPosition;
		}
		
		return myTouch;
	}
	
	/// <summary>
	/// Returns true only when both stored flags are true; each defaults to true when it has never
	/// been written.
	/// </summary>
	public static bool IsFullGameBought()
	{
		bool moreLevels = PrefsWriter.GetValue<bool>("DEMO_MODE_LVLS", true);
		bool moreCharacters = PrefsWriter.GetValue<bool>("DEMO_MODE_CHARACTERS", true);
		return (moreLevels && moreCharacters);
	}

	public static bool IsMoreLevelsBought()
	{
		if (GConst.ChinaMobile)
		{
			// With GConst.ChinaMobile set, the billing activation flag, inverted, replaces the
			// stored flag.
			bool levelUnlocked = CmBillingAndroid.Instance.GetActivateFlag("com.zenvavo.muffinknightfree.alllevels");
			DebugMuffin.LogBari("levelUnlocked: " + levelUnlocked);
			return !levelUnlocked;
		}

		return PrefsWriter.GetValue<bool>("DEMO_MODE_LVLS", true);
	}

	public static bool IsOtherCharactersBought()
	{
		if (GConst.ChinaMobile)
		{
			return false; // no other characters in demo version for china mobile!
		}
		return PrefsWriter.GetValue<bool>("DEMO_MODE_CHARACTERS", true);
	}
	
	public static bool IsNetworkReachable
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}
	
	public static bool IsTablet
	{
		// Screen width in inches against a threshold of 5: 1280 pixels at 160 dpi gives 8, so it
		// counts as a tablet; when Screen.dpi reports 0 the float division gives infinity and the
		// test passes.
		get { return Screen.width / Screen.dpi > 5; }	
	}

	public static void SetScreenTimeout()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static void ResetScreenTimeout()
	{
	}
	
	/// <summary>
	/// Does nothing when GConst.GameStickBuild or GConst.OuyaBuild is set; the sleep timeout is set
	/// only when inUpdate is false, while the orientation check runs on every call.
	/// </summary>
	public static void SetScreenOrientation(bool inUpdate)
	{
		if(GConst.GameStickBuild || GConst.OuyaBuild)
		{
			return;
		}
		if (!inUpdate)
			SetScreenTimeout();

        if (ConditionalCompile.IsTablet)
        {
            // Only the two landscape device orientations are followed; the inequality checks avoid
            // re-assigning Screen.orientation on each call.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }

            if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
        }
	}
	
	public static void PlayIntroMovie()
	{
		Handheld.PlayFullScreenMovie("Intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
	}

	public static int DevicePerformanceRank
	{
		// The higher this value the better performing the device is.
		get 
		{
			return 11;
		}
	}
	
	public static DevicePerformance DeviceRange
	{
		get
		{
			if(GConst.OuyaBuild || GConst.GameStickBuild)
			{
				return DevicePerformance.High;
			}
			
			return DevicePerformance.Mid;
		}
	}
	
	public static string DeviceName
	{
		get
		{
			if(!Application.isEditor)
			{
				AndroidJavaClass build = new AndroidJavaClass("android.os.Build");
				return build.GetStatic<string>("MODEL");
			}
			else
			{
				return SystemInfo.deviceName;
			}
		}
	}
	
	public static void GADeviceModelAndOS()
	{
		// The flag is set before the two log calls, so a later call that reads it back as true
		// posts nothing.
		if(!PrefsWriter.GetValue<bool>("modelPosted", false))
		{
			PrefsWriter.SetValue("modelPosted", true);
			
			Analytics.logPageView("MODEL", SystemInfo.deviceModel);
			Analytics.logPageView("OS", SystemInfo.operatingSystem);
		}
	}

	public static void UpdateGamePlayInput(InputController aInputController)
	{
        // The && short-circuits: controller input from UpdateMogaInput is read only when key input
        // returned false, and touch input only when both returned false.
        if(aInputController.ReadKeysInput() == false &&
		   aInputController.UpdateMogaInput() == false)
		{
			aInputController.ReadTouchInput();
		}
	}
	

	public static void UpdateGamePlayButton(GamePlayButton aButton)
	{
        aButton.UpdateTouch();
	}

	internal static void CheckSecurity()
	{
	}

    #region UI Navigation and PSPhone flying character checks
    static bool psPhoneSlided;
	public static readonly bool IS_PLAYSTATION_PHONE = (SystemInfo.deviceModel.Contains("Sony Ericsson") && SystemInfo.deviceModel.Contains("R800")) ||
		SystemInfo.deviceModel.Contains("Z1i");
    public static bool PSPhoneSlided
    {
        // Reads false on any device the model check above does not match, whatever the stored flag
        // holds.
        get { return psPhoneSlided && IS_PLAYSTATION_PHONE; }
        set { psPhoneSlided = value; }
    }

	public static bool UseButtonNavigation
    {
		get { return (PSPhoneSlided || GConst.OuyaBuild || GConst.GameStickBuild || MogaController.connected || JoyStickInputHelper.IsSHIELD || JoyStickInputHelper.SamsungController); }
    }

	static AndroidJavaObject currentConfig = null;
	
	private static void InitAndroidConfigLink()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			currentConfig = jo.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
		}
	}
	
	/// <summary>
	/// Runs forever once started, so the caller owns stopping it; each pass reads navigationHidden
	/// and fires phoneSlidClose or phoneSlidOpen only when PSPhoneSlided is about to change, then
	/// sets it.
	/// </summary>
	public static IEnumerator CheckForPhoneSlidedStatus(EventHandler phoneSlidOpen, EventHandler phoneSlidClose, MonoBehaviour aMono)
	{
		InitAndroidConfigLink();
		
		while(true)
		{
			int nav = currentConfig.Get<int>("navigationHidden");
				
			// The values 0 and 2 count as closed; every other value counts as open.
			if(nav == 2 || nav == 0)
			{
				//if phone slider is open, close it
				if(ConditionalCompile.PSPhoneSlided && phoneSlidClose != null)
				{
					phoneSlidClose(null, null);
				}
				ConditionalCompile.PSPhoneSlided = false;
			}
			else
			{
				//if phone slider is not open, open it
				if(!ConditionalCompile.PSPhoneSlided  && phoneSlidOpen != null)
				{
					phoneSlidOpen(null, null);
				}
				ConditionalCompile.PSPhoneSlided = true;
			}
			// Waits through a nested coroutine on aMono that measures real time, so polling goes
			// on while Time.timeScale is 0.
			yield return aMono.StartCoroutine(RealTimeWaitForSeconds(1));
			
		}
	}

	public static IEnumerator RealTimeWaitForSeconds(float amount)
    {
		float startTime = Time.realtimeSinceStartup;
		
		// Ends on the first frame after more than amount seconds have passed; an amount of 0 still
		// yields one frame, since 0 <= 0, and a negative amount finishes without yielding.
		while(Time.realtimeSinceStartup - startTime <= amount)
		{
			yield return null;
		}
	}
    #endregion
    #region Muffin Ratings
    internal static void GoToGameRatingPage()
    {
        Application.OpenURL("market://details?id=com.zenvavo.muffinknight");
    }
	#endregion
	
	public static string GuerrillaBobStoreLink{
		get { return IS_PLAYSTATION_PHONE ? "market://details?id=com.zenvavo.guerrillabobxperiaplay" : "market://details?id=com.zenvavo.guerrillabob"; }
	}
}
