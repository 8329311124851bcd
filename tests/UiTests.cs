/*
 * Tests UI components built on their own with SceneBuilder, seen through a main camera that the
 * constructor creates for each test. At turns an object into a screen point, and Press holds the
 * mouse at one point, moves it and releases it over three frames, which is enough to model both
 * taps and drags. Each scenario wires event handlers to counters or captured values, then checks
 * them after each simulated gesture.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class UiTests : World
	{
		/// <summary>
		/// The MainCamera tag lets Camera.main find this camera, and placing it at z = -10 puts
		/// objects at z = 0 ten units in front of it.
		/// </summary>
		public UiTests()
		{
			GameObject cam = new GameObject("Camera");
			cam.AddComponent<Camera>();
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
		}

		static Vector3 At(Component target)
		{
			return Commands.ScreenPoint(target.gameObject);
		}

		/// <summary>
		/// The three frames are: press at from, drag to to while held, and release at to.
		/// </summary>
		static void Press(Vector3 from, Vector3 to)
		{
			Input.SetMouse(from, true);
			Engine.RunFrame();
			Input.SetMouse(to, true);
			Engine.RunFrame();
			Input.SetMouse(to, false);
			Engine.RunFrame();
		}

		static void Click(Component target)
		{
			Press(At(target), At(target));
		}

		/// <summary>
		/// Each item gets a BoxCollider so it has an area that a click can hit.
		/// </summary>
		static T Item<T>(GameObject parent, string name) where T : Component
		{
			return SceneBuilder.Child(parent, name, typeof(T), typeof(BoxCollider)).GetComponent<T>();
		}

		[Fact]
		public void AButtonIsClickedInsideItsAreaWhileEnabledAndNotUnderAnExcludedButton()
		{
			Button play = null, popUp = null;
			SceneBuilder.Build(() =>
			{
				GameObject menu = SceneBuilder.Root("Menu");
				play = Item<Button>(menu, "Play");
				popUp = Item<Button>(menu, "Dismiss");
				popUp.transform.position = new Vector3(3f, 0f, 0f);
			});
			int plays = 0, dismissals = 0;
			play.clicked += (s, e) => plays++;
			popUp.clicked += (s, e) => dismissals++;

			Click(play);
			// A press released 200 px away is not a click, so the count stays at 1.
			Press(At(play), At(play) + new Vector3(200f, 0f, 0f));
			Assert.Equal(1, plays);
			play.enabled = false;
			Click(play);
			Assert.Equal(1, plays);

			play.enabled = true;
			// With the pop-up placed over Play and listed as excluded, the click reaches only the
			// pop-up.
			popUp.transform.position = play.transform.position;
			play.excludeButtons.Add(popUp);
			Click(play);
			Assert.Equal(1, plays);
			Assert.Equal(1, dismissals);
			NoErrors();
		}

		[Fact]
		public void TappingALevelSelectsItAndADragSettlesOnTheNearestItem()
		{
			UIScrollList list = null;
			LevelScrollListitem[] items = new LevelScrollListitem[4];
			SceneBuilder.Build(() =>
			{
				GameObject root = SceneBuilder.Root("List", typeof(UIScrollList));
				for (int i = 0; i < items.Length; i++)
					items[i] = Item<LevelScrollListitem>(root, "Level" + i);
				SceneBuilder.Fill(root);
				list = root.GetComponent<UIScrollList>();
			});
			object sender = null;
			ScrollListItem selectedBefore = null;
			list.selectedItemChanged += (s, e) => { sender = s; selectedBefore = list.SelectedItem; };

			Click(items[2]);
			Assert.Same(items[2], sender);
			// The handler reads SelectedItem as null, which shows the event is raised before the
			// selection changes; the sender is the tapped item.
			Assert.Null(selectedBefore);
			Assert.Same(items[2], list.SelectedItem);
			Assert.Equal(new Vector3(0f, 0f, 0f), items[2].transform.localPosition);

			// A drag over 1.3 items to the right lets go on item 1.
			Vector3 step = At(items[3]) - At(items[2]);
			// With 4 items, settling on item 1 gives a scroll position of 1/(4−1) = 1/3.
			Press(At(items[2]), At(items[2]) + step * 1.3f);
			Assert.Same(items[1], list.SelectedItem);
			Assert.Same(items[2], selectedBefore);
			Assert.Equal(1f / 3f, list.ScrollPosition, 4);

			// With touch scrolling off, a two-item drag leaves the selection where it was.
			list.touchScroll = false;
			Press(At(items[1]), At(items[1]) - step * 2f);
			Assert.Same(items[1], list.SelectedItem);
			NoErrors();
		}

		[Fact]
		public void AConfirmPopUpRunsThePositiveOrTheNegativeActionLastSet()
		{
			Make<Language>("Language");
			PopUpWithConfirmButtons window = Make<PopUpWithConfirmButtons>("Popup");
			int yes = 0, no = 0, old = 0;
			PopUpMessageWithConfirmButtons message = new PopUpMessageWithConfirmButtons();
			message.title = "LEVEL";
			message.description = "Unlock?";
			message.popUpWindow = window;
			message.onPositiveButtonPressed = (s, e) => old++;
			message.Show();
			// The second Show with new handlers replaces the first, so the old handler never runs.
			message.onPositiveButtonPressed = (s, e) => yes++;
			message.onNegativeButtonPressed = (s, e) => no++;
			message.Show();
			// The title was set as "LEVEL" but is shown as "Level".
			Assert.Equal("Level", window.titleText.text);
			Assert.Equal("Unlock?", window.messageText.text);

			Click(window.positiveButton);
			Assert.Equal(new[] { 1, 0, 0 }, new[] { yes, no, old });
			Click(window.negativeButton);
			Assert.Equal(new[] { 1, 1, 0 }, new[] { yes, no, old });
			NoErrors();
		}

		[Fact]
		public void TheButtonEditorSavesPositionsThatTheCustomLayoutReadsBack()
		{
			GUILayoutCreator editor = null;
			DraggButton jump = null;
			SceneBuilder.Build(() =>
			{
				GameObject root = SceneBuilder.Root("DraggButtons", typeof(GUILayoutCreator));
				jump = Item<DraggButton>(root, "jumpButton");
				Item<DraggButton>(root, "attackButton").transform.position = new Vector3(3f, 0f, 0f);
				editor = root.GetComponent<GUILayoutCreator>();
			});
			editor.Init();
			// Dragging 100 px right and 50 px up moves the button more than 1 unit in x and 0.5
			// units in y.
			Press(At(jump), At(jump) + new Vector3(100f, 50f, 0f));
			Vector3 moved = jump.transform.localPosition;
			Assert.True(moved.x > 1f && moved.y > 0.5f);
			editor.CalculateColidersAndSaveButtonsPositions();
			// Loading the defaults puts the button back at zero, which shows the saved position
			// was not kept in place.
			editor.LoadDefaultButtonPosFromPref();
			Assert.Equal(Vector3.zero, jump.transform.localPosition);

			// A new layout reads the saved positions, and the collider size of one comes from the
			// BoxCollider.
			CustomGUILayout layout = Make<CustomGUILayout>("RebelLayout");
			Assert.Equal(moved, layout.JumpButtonLocalPosition);
			Assert.Equal(new Vector3(3f, 0f, 0f), layout.AttackButtonLocalPosition);
			Assert.Equal(Vector3.one, layout.JumpButtonColliderSize);
			Assert.True(PrefsWriter.GetValue<bool>(Prefs.GUI_CUSTOM_LAYOUT_SET, false));
			// Init again restores the saved position.
			editor.Init();
			Assert.Equal(moved, jump.transform.localPosition);
			NoErrors();
		}
	}
}
