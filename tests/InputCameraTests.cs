/*
 * Checks input and camera control during play: keys and touches feeding the player controller,
 * pinch and key zoom, the button layout chosen by screen and prefs, camera following, and the
 * pause zoom. Play starts a level through StartLevel and keeps its camera, player and input
 * controller. Frame presses a key for one frame and releases it without running another frame, so
 * the release takes effect in the caller's next frame.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class InputCameraTests : World
	{
		GamePlayController gc;
		Camera2D camera;
		PlayerController player;
		InputController input;

		void Play(int level)
		{
			gc = StartLevel(level);
			camera = gc.currCamera;
			player = gc.playerController;
			input = gc.inputController;
		}

		static void Frame(KeyCode key)
		{
			Input.SetKey(key, true);
			Engine.RunFrame();
			Input.SetKey(key, false);
		}

		[Fact]
		public void KeysMoveJumpAndShootThePlayer()
		{
			Play(2);
			Input.SetKey(KeyCode.RightArrow, true);
			Input.SetKey(KeyCode.Space, true);
			Input.SetKey(KeyCode.X, true);
			Engine.RunFrame();
			// Right plus space gives movement (1, 1), with jump and shoot down. Once space and
			// right are released and A is held, movement becomes (-1, 0).
			Assert.Equal(new Vector2(1f, 1f), player.movementVector);
			Assert.True(player.jumpStartButton);
			Assert.True(player.ShootButton);
			Input.SetKey(KeyCode.Space, false);
			Input.SetKey(KeyCode.RightArrow, false);
			Input.SetKey(KeyCode.A, true);
			Engine.RunFrame();
			Assert.Equal(new Vector2(-1f, 0f), player.movementVector);
			Assert.False(player.jumpStartButton);
			Assert.False(MogaController.connected);
			NoErrors();
		}

		[Fact]
		public void ATouchOnAButtonsSavedAreaPressesIt()
		{
			Play(2);
			// The saved Zoom_X 0.25 and Zoom_Y 0.5 are written before the button is built and set
			// its area. A touch at (960, 360) misses it, and one at (320, 360) presses it once.
			PrefsWriter.SetValue<float>("Zoom_X", 0.25f);
			PrefsWriter.SetValue<float>("Zoom_Y", 0.5f);
			GamePlayButton button = null;
			SceneBuilder.Build(() => button = SceneBuilder.Root("Zoom", typeof(GamePlayButton), typeof(BoxCollider)).GetComponent<GamePlayButton>());
			int began = 0;
			button.onButtonPressedBegin += (s, e) => began++;
			Input.SetTouches(new Touch(0, new Vector2(960f, 360f), Vector2.zero, TouchPhase.Began));
			Engine.RunFrame();
			Assert.Equal(0, began);
			Input.SetTouches(new Touch(0, new Vector2(320f, 360f), Vector2.zero, TouchPhase.Began));
			Engine.RunFrame();
			Assert.Equal(1, began);

			// The layout's left arrow moves the player left while a finger is on it.
			input.InitUIControlsBounds();
			Vector3 left = Camera.main.WorldToScreenPoint(input.buttonLeft.position);
			Input.SetTouches(new Touch(1, left, Vector2.zero, TouchPhase.Stationary));
			Engine.RunFrame();
			Assert.Equal(-1f, player.movementVector.x);
			Input.SetTouches();
			Engine.RunFrame();
			Assert.Equal(0f, player.movementVector.x);
			NoErrors();
		}

		[Fact]
		public void APinchZoomsOnlyWhileBothFingersMove()
		{
			Play(3);
			float z = camera.transform.position.z;
			// Two fingers above the buttons move closer together: the camera zooms out.
			Input.SetTouches(new Touch(0, new Vector2(300f, 650f), new Vector2(10f, 0f), TouchPhase.Moved), new Touch(1, new Vector2(500f, 650f), new Vector2(-10f, 0f), TouchPhase.Moved));
			Engine.RunFrame();
			float zoomed = camera.transform.position.z;
			Assert.True(zoomed < z, zoomed + " " + z);
			// One finger lifted: the zoom stops.
			Input.SetTouches(new Touch(0, new Vector2(300f, 650f), Vector2.zero, TouchPhase.Stationary));
			Engine.RunFrames(5);
			Assert.Equal(zoomed, camera.transform.position.z, 3);
			NoErrors();
		}

		[Fact]
		public void TheLayoutIsThePhonesTheTabletsOrThePlayersOwn()
		{
			Play(2);
			// The first layout is used at start. A screen of 200 dpi selects the second, and the
			// saved "rebel at device" pref selects the third, which differs from both.
			Assert.Equal(input.mainGUILayouts[0].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			Engine.ScreenDpi = 200f;
			input.InitUI();
			Assert.Equal(input.mainGUILayouts[1].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			PrefsWriter.SetValue<bool>("rebel at device", true);
			input.InitUI();
			Assert.Equal(input.mainGUILayouts[2].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			Assert.NotEqual(input.mainGUILayouts[1].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			Assert.NotEqual(input.mainGUILayouts[0].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
		}

		[Fact]
		public void TheCameraFollowsOutsideItsDeadZoneWithinTheLevelsLimits()
		{
			Play(2);
			Vector3 rest = camera.transform.position;
			// Half the follow hang is inside the dead zone, so the camera stays put for a second.
			// Once the player is at x 5, the camera follows to within followHang behind.
			player.SetPosition(player.transform.position + new Vector3(camera.followHang / 2f, 0f, 0f));
			Seconds(1f);
			Assert.Equal(rest, camera.transform.position);
			player.SetPosition(new Vector3(5f, player.transform.position.y, 0f));
			Seconds(1f);
			Assert.InRange(camera.transform.position.x, 5f - camera.followHang, 5f);
			// Near the level's right end (x 20) the view's right edge stops at it (within the dead zone).
			player.SetPosition(new Vector3(19.5f, player.transform.position.y, 0f));
			Seconds(2f);
			Camera view = camera.GetComponentInChildren<Camera>();
			Assert.InRange(view.WorldToViewportPoint(new Vector3(20f, 0f, 0f)).x, 1f, 1.05f);
			NoErrors();
		}

		[Fact]
		public void ZoomKeysStepTheFractionOfTheMaxDepthSavedPerLevel()
		{
			Play(3);
			// The run starts at the default zoom, half way to the max depth.
			float start = camera.MaxZoomInZPosition, half = camera.transform.position.z;
			Assert.Equal(0.5f, camera.ZoomInPercent);
			// One C press moves z by -0.3. The percent scales linearly, with 0 at the max depth
			// and 0.5 at the default, and is saved as ZoomValue_3.
			Frame(KeyCode.C);
			float z = camera.transform.position.z;
			Assert.Equal(half - 0.3f, z, 3);
			Assert.Equal(0.5f * (z - start) / (half - start), camera.ZoomInPercent, 3);
			Assert.Equal(camera.ZoomInPercent, PrefsWriter.GetValueCSPM<float>("ZoomValue_3", -1f));
			// The level restarted keeps that zoom.
			Play(3);
			Assert.Equal(z, camera.transform.position.z, 3);
			Frame(KeyCode.V);
			Assert.Equal(half, camera.transform.position.z, 3);
			Assert.Equal(0.5f, camera.ZoomInPercent, 3);
			NoErrors();
		}

		[Fact]
		public void PauseZoomsOutAndResumeZoomsBack()
		{
			Play(3);
			float playing = camera.transform.position.z;
			// Escape pauses the game. After 1.2 s the camera is within 0.05 of the zoom-out point
			// even though the time scale is 0, so the pause zoom does not stop with game time.
			Frame(KeyCode.Escape);
			Seconds(1.2f);
			Assert.InRange(Vector3.Distance(camera.zoomOutPoint.position, camera.transform.position), 0f, 0.05f);
			Assert.Equal(0f, Time.timeScale);
			// Resuming brings the camera back to its playing depth within 1.2 s.
			gc.ResumeGameFromPause();
			Seconds(1.2f);
			Assert.Equal(playing, camera.transform.position.z, 1);
			NoErrors();
		}
	}
}
