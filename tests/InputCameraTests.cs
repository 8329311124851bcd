using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class InputCameraTests : World
	{
		Camera2D camera;
		PlayerController player;
		InputController input;

		// A level's camera rig (at z -10 over the player), the player, the game controller, the
		// input controller with its three layouts and the Moga pad; the level's limits: x from -20
		// to 20, y from -5 to 15.
		void Level(int level)
		{
			SceneBuilder.Build(() =>
			{
				GameObject rig = SceneBuilder.Root("Camera2D", typeof(Camera2D));
				SceneBuilder.Child(rig, "Main Camera", typeof(Camera)).tag = "MainCamera";
				rig.transform.position = new Vector3(0f, 2f, -10f);
				camera = rig.GetComponent<Camera2D>();
				camera.springiness = 1f;
				camera.followHang = 1f;
				camera.zoomOutPoint = Point(0f, 5f, -25f);
				player = SceneBuilder.Root("Player", typeof(PlayerController)).GetComponent<PlayerController>();
				player.transform.position = new Vector3(0f, 2f, 0f);
				player.Alive = true;
				GamePlayController gc = SceneBuilder.Root("GamePlayController", typeof(GamePlayController)).GetComponent<GamePlayController>();
				gc.LEVEL_ACTUALLY_LOADED = level;
				gc.playerController = player;
				gc.currCamera = camera;
				GamePlayController.Instance = gc;
				GameObject ic = SceneBuilder.Root("InputController", typeof(InputController));
				SceneBuilder.Fill(ic, new Dictionary<string, int> { { "mainGUILayouts", 3 } });
				input = ic.GetComponent<InputController>();
				SceneBuilder.Root("MogaController", typeof(MogaController));
			});
			input.InitUI();
			input.PlayerControllerRef = player;
			camera.CameraLimitLeftPoint = Point(-20f, 0f, 0f);
			camera.CameraLimitDownPoint = Point(0f, -5f, 0f);
			camera.CameraLimitUpPoint = Point(0f, 15f, 0f);
			camera.RecalculateLimits();
		}

		static Transform Point(float x, float y, float z)
		{
			Transform t = new GameObject("point").transform;
			t.position = new Vector3(x, y, z);
			return t;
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
			Level(2);
			Input.SetKey(KeyCode.RightArrow, true);
			Input.SetKey(KeyCode.Space, true);
			Input.SetKey(KeyCode.X, true);
			Engine.RunFrame();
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
			Level(2);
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

			// The left arrow of the layout moves the player left while a finger is on it.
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
		public void TheLayoutIsThePhonesTheTabletsOrThePlayersOwn()
		{
			Level(2);
			Assert.Equal(input.mainGUILayouts[0].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			Engine.ScreenDpi = 200f;
			input.InitUI();
			Assert.Equal(input.mainGUILayouts[1].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			PrefsWriter.SetValue<bool>("rebel at device", true);
			input.InitUI();
			Assert.Equal(input.mainGUILayouts[2].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
			Assert.NotEqual(input.mainGUILayouts[1].ArrowLeftLocalPosition, input.buttonLeft.localPosition);
		}

		[Fact]
		public void TheCameraFollowsOutsideItsDeadZoneWithinTheLevelsLimits()
		{
			Level(2);
			player.transform.position = new Vector3(0.5f, 2f, 0f);
			Engine.RunFrame();
			Assert.Equal(new Vector3(0f, 2f, -10f), camera.transform.position);
			player.transform.position = new Vector3(3f, 2f, 0f);
			Engine.RunFrame();
			Assert.Equal(new Vector3(3f, 2f, -10f), camera.transform.position);
			// Far right: the level's right edge (x 20) stops at the view's right edge.
			player.transform.position = new Vector3(50f, 2f, 0f);
			Engine.RunFrame();
			Camera view = camera.GetComponentInChildren<Camera>();
			Assert.Equal(1f, view.WorldToViewportPoint(new Vector3(20f, 2f, 0f)).x, 3);
			NoErrors();
		}

		[Fact]
		public void ZoomKeysStepTheFractionOfTheMaxDepthSavedPerLevel()
		{
			Level(3);
			// The larger max depth is the vertical one: half the level's height over tan(fov / 2).
			float maxDepth = -10f / Mathf.Tan(30f * Mathf.Deg2Rad);
			Frame(KeyCode.C);
			Assert.Equal(-10.3f, camera.transform.position.z, 3);
			Assert.Equal(-0.3f / (maxDepth + 10f), camera.ZoomInPercent, 3);
			Assert.Equal(camera.ZoomInPercent, PrefsWriter.GetValueCSPM<float>("ZoomValue_3", -1f));
			Frame(KeyCode.V);
			Assert.Equal(0f, camera.ZoomInPercent, 3);
			NoErrors();
		}

		[Fact]
		public void PauseZoomsOutAndResumeZoomsBack()
		{
			PrefsWriter.SetValueCSPM<float>("ZoomValue_3", 0.4f);
			Level(3);
			camera.EnterPauseMenu(true);
			Seconds(1.2f);
			Assert.Equal(-25f, camera.transform.position.z, 1);
			camera.ExitPauseMenu(true);
			Seconds(1.2f);
			// Back at the saved zoom: 0.4 of the way to the max depth.
			Assert.Equal(Mathf.Lerp(-10f, -10f / Mathf.Tan(30f * Mathf.Deg2Rad), 0.4f), camera.transform.position.z, 1);
			NoErrors();
		}
	}
}
