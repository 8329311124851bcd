/*
 * Drives the main menu through clicks by name and checks the result in the text that Shown()
 * reports, in prefs read through PrefsWriter, or in the loaded level. Each test sets prefs before
 * Open(), because the menu reads them when it loads. The network tests also use sockets or other
 * processes: a UDP sender on loopback port 6767, another copy started by Copy with a
 * semicolon-separated command script, or a Peer.dll process. The main menu tests kill those
 * processes, or disconnect, in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The main menu as the start opens it, driven by clicks through the engine's loop.</summary>
	public class MainMenuTests : World
	{
		// After the first run (which goes straight into the first level).
		static MainMenuView Open()
		{
			// Clearing the first-run flag keeps the menu from going straight into a level. The two
			// frames let the scene start up before MainMenuView.Instance is read.
			PrefsWriter.SetValue("FIRST_TIME_RUNNING_GAME", false);
			Engine.LoadLevelNow(Scenes.MainMenu, false);
			Engine.RunFrames(2);
			return MainMenuView.Instance;
		}


		/// <summary>
		/// Clicks run in the given order, and each one relies on the screen that the one before it
		/// opened.
		/// </summary>
		static void Clicks(params string[] names)
		{
			foreach (string name in names)
				Click(name);
		}


		/// <summary>
		/// True when Commands.FindClickable finds a clickable object with that name.
		/// </summary>
		static bool OnScreen(string name)
		{
			return Commands.FindClickable(name) != null;
		}

		[Fact]
		public void TheFirstRunGoesStraightIntoTheFirstLevelLaterRunsOpenTheMenu()
		{
			// With no first-run flag set, loading the menu moves on into GamePlay with LevelToLoad
			// 2 and clears the flag.
			Engine.LoadLevelNow(Scenes.MainMenu, false);
			Engine.RunFrames(2);
			Assert.Equal(2, PrefsWriter.GetValue("LevelToLoad", 0));
			Assert.Equal(Scenes.GamePlay, Application.loadedLevelName);
			Assert.False(PrefsWriter.GetValue("FIRST_TIME_RUNNING_GAME", true));
			// Back in the menu, the pad's controller kept from the first menu stays the only one.
			Engine.LoadLevelNow(Scenes.MainMenu, false);
			Engine.RunFrames(2);
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(MogaController)));
		}

		[Fact]
		public void SinglePlayerShowsTheLevelsAndPlaysTheChosenOneBehindATip()
		{
			// A high score of 25 on level 0 is set before opening, so the star check below expects
			// it to show two full stars followed by an empty third.
			PrefsWriter.SetValueCSPM("LevelHighScore_0", 25);
			MainMenuView view = Open();
			Assert.Contains("label: buttonSinglePlayer", Shown());
			Assert.False(OnScreen("buttonGetFullGame"));
			Click("buttonSinglePlayer");
			Assert.Contains("textMeshLevelName: Scene Bridge", Shown());
			Assert.Contains("textLevelXpMultiplier: XP Multiplier\\n1.0X", Shown());
			LevelScrollListitem first = (LevelScrollListitem)view.levelSelectScrollList.GetItem(0);
			// The range [0..3] takes stars 0, 1 and 2 and compares each one's material with the
			// full-star material.
			Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(first.starMeshes, s => s.sharedMaterial == view.starFullMaterial)[0..3]);
			// Nothing unlocks level 1 in these prefs, so its thumbnail carries the lock material.
			Assert.Same(view.levelLockMaterial, view.levelSelectScrollList.GetItem(1).thumbImage.sharedMaterial);

			// Selecting a locked level shows its unlock condition instead of the play button.
			Click("level1");
			Assert.Contains("textMeshLevelInfo: Gather 10 muffins or reach character level 2 to unlock", Shown());
			Assert.False(OnScreen("buttonPlayLevelSelect"));
			Clicks("level0", "buttonPlayLevelSelect");
			// Level item 0 loads LevelToLoad 2. In the demo test below, item 3 loads 5.
			Assert.Equal(2, PrefsWriter.GetValue("LevelToLoad", 0));
			// The tip is one of several texts, so the pattern accepts any of the listed first
			// words.
			Assert.Matches("textTip: (Collect|Each|Level-up|Jump|Higher|Perks) ", Shown());
			Assert.Equal(Scenes.GamePlay, Application.loadedLevelName);
		}

		[Fact]
		public void TheLoadingScreenShowsStatisticsThenAsksForATapOnceTheLevelIsIn()
		{
			PrefsWriter.SetValueCSPM("LevelUnlocked2", true);
			PrefsWriter.SetValueCSPM("CharacterUnlockedKnight", true);
			PrefsWriter.SetValueCSPM("UserUsed_Knight", 7);
			LoadingScreen screen = Open().loadingScreen;
			Clicks("buttonSinglePlayer", "buttonPlayLevelSelect");
			// While loading, the statistics are shown and no tip is.
			Assert.Contains("textStats: Killed by you\\n\\n\\n\\nKilled by you angry\\n\\n\\n\\n\\nKilled you", Shown());
			Assert.DoesNotContain("textTip", Shown());
			// Calling LevelWasLoaded by hand stands for the level finishing its load, which brings
			// up the tap prompt.
			screen.LevelWasLoaded(false);
			Assert.Contains("textTapToStart: Tap to start", Shown());
		}

		[Fact]
		public void PrestigePlayersPickTheirModeBeforeTheLevels()
		{
			// With PrestigeMode 1, Single Player first offers a mode button "1" but no "2".
			// Picking it stores PlayerMode 1 and leads on to the levels.
			PrefsWriter.SetValueCS("PrestigeMode", 1);
			Open();
			Click("buttonSinglePlayer");
			Assert.True(OnScreen("1"));
			Assert.False(OnScreen("2"));
			Click("1");
			Assert.Equal(1, PrefsWriter.GetValueCS<int>("PlayerMode"));
			Assert.True(OnScreen("buttonPlayLevelSelect"));
			NoErrors();
		}

		[Fact]
		public void LevelsFromTheFifthOnAreBehindTheDemoPurchase()
		{
			// Levels 3 and 4 are unlocked, so only the demo limit can block level 4. Playing it
			// opens the purchase popup, and LevelToLoad stays 0.
			PrefsWriter.SetValueCSPM("LevelUnlocked3", true);
			PrefsWriter.SetValueCSPM("LevelUnlocked4", true);
			Open();
			Clicks("buttonSinglePlayer", "level4", "buttonPlayLevelSelect");
			Assert.True(OnScreen("buttonUnlockAllLevels"));
			Assert.Equal(0, PrefsWriter.GetValue("LevelToLoad", 0));
			Clicks("buttonDismissPopup", "level5", "buttonForceUnlockLevel");
			Assert.True(OnScreen("buttonUnlockAllLevels"));
			Clicks("buttonDismissPopup", "level3", "buttonPlayLevelSelect");
			Assert.Equal(5, PrefsWriter.GetValue("LevelToLoad", 0));
		}

		[Fact]
		public void PointsUnlockALevelAtItsCostOrAskToBuySome()
		{
			// L.U.P. holds the point balance. Level 2 costs 10, so 12 leaves 2. Level 3 costs 15,
			// and 15 - 2 = 13 is the shortfall in the buy prompt.
			PrefsWriter.SetValueCS("L.U.P.", 12);
			Open();
			Click("buttonSinglePlayer");
			// Index 0 is never read, because the loop starts at level 1.
			int[] costs = { 5, 5, 10, 15, 20, 25, 30, 35, 40 };
			for (int level = 1; level < costs.Length; level++)
			{
				Click("level" + level);
				Assert.Equal("Unlock\n" + costs[level] + " Points", MainMenuView.Instance.buttonForceUnlockLevel.buttonText.text);
			}
			Clicks("level2", "buttonForceUnlockLevel");
			Assert.Contains("messageText: You have 12 points. Unlock Level Graveyard for 10 points?", Shown());
			Click("positiveButton");
			Assert.Equal(2, PrefsWriter.GetValueCS<int>("L.U.P."));
			Assert.True(PrefsWriter.GetValueCSPM("LevelUnlocked2", false));
			Assert.True(OnScreen("buttonPlayLevelSelect"));

			Clicks("level3", "buttonForceUnlockLevel");
			Assert.Contains("titleText: Buy some points", Shown());
			Assert.Contains("you need 13 more points", Shown());
			Click("positiveButton");
			Assert.True(OnScreen("buttonBuyPoints5"));
			Assert.False(PrefsWriter.GetValueCSPM("LevelUnlocked3", false));
			NoErrors();
		}

		[Fact]
		public void PurchasesFailUnpaidAndCreditOnlyWhenPaid()
		{
			// PaidForTests is not set yet, so each purchase fails: demo mode stays on and no
			// points are credited. The extra frames let the purchase result arrive.
			Open();
			Clicks("buttonSinglePlayer", "level4", "buttonForceUnlockLevel", "buttonUnlockAllLevels");
			Engine.RunFrames(2);
			Assert.Contains("purchaseStatusMessage: Purchase failed", Shown());
			Assert.True(GConst.DemoModeLevels);
			Clicks("buttonPurchaseFinish", "buttonSinglePlayer", "buttonBuyMorePoints", "buttonBuyPoints5");
			Engine.RunFrames(2);
			Assert.Contains("purchaseStatusMessage: Purchase failed", Shown());
			Assert.Equal(0, PrefsWriter.GetValueCS<int>("L.U.P."));

			GoogleIAB.PaidForTests = true;
			Clicks("buttonPurchaseFinish", "buttonSinglePlayer", "buttonBuyMorePoints", "buttonBuyPoints15");
			Engine.RunFrames(3);
			Assert.Contains("purchaseStatusMessage: You have purchased 15 Points", Shown());
			Assert.Equal(15, PrefsWriter.GetValueCS<int>("L.U.P."));
			NoErrors();
		}

		[Fact]
		public void OptionTogglesAreSavedAndTheirCheckMarksFollow()
		{
			MainMenuView view = Open();
			// The first three toggles turn sound, music and voice off, and the last two turn
			// joystick-up jump and the Bluetooth arcade setting on.
			Clicks("buttonOptions", "buttonSoundToggle", "buttonMusicToggle", "buttonVfxToggle", "buttonJoystickUpToggle", "buttonBluetoothToggle");
			Assert.False(AudioUtils.SfxOn || MusicManager.MusicOn || VoiceManager.VfxOn);
			Assert.False(view.musicManager.audio.isPlaying);
			Assert.True(InputPoller.jumpWithJoystickUp);
			Assert.True(PrefsWriter.GetValue("BluetoothArcadeOn", false));

			// Reopening the menu reads the saved options back, so the check marks must match the
			// earlier clicks.
			Open();
			Click("buttonOptions");
			string shown = Shown();
			Assert.DoesNotContain("buttonSoundToggleCheck", shown);
			Assert.DoesNotContain("buttonMusicToggleCheck", shown);
			Assert.Contains("buttonJoystickUpToggleCheck", shown);
			Assert.False(MainMenuView.Instance.musicManager.audio.isPlaying);
			Click("buttonMusicToggle");
			Assert.True(MainMenuView.Instance.musicManager.audio.isPlaying);
			Clicks("buttonBluetoothHelp", "buttonBluetoothHelpBack");
			Assert.True(OnScreen("buttonSoundToggle"));
			NoErrors();
		}

		[Fact]
		public void TheButtonLayoutEditorSavesTheMovedControlsAndResetsThem()
		{
			Open();
			Clicks("buttonOptions", "buttonCustomizeButtonPositions");
			Transform jump = Commands.FindClickable("jumpButton").transform;
			Vector3 start = jump.localPosition, at = Commands.ScreenPoint(jump.gameObject);
			// A press, a move of 100 pixels right with the button held, and a release, one frame
			// each, make a drag of the jump button.
			Input.SetMouse(at, true);
			Engine.RunFrame();
			Input.SetMouse(at + new Vector3(100f, 0f, 0f), true);
			Engine.RunFrame();
			Input.SetMouse(at + new Vector3(100f, 0f, 0f), false);
			Engine.RunFrame();
			Click("buttonBackButtonPositions");
			Assert.True(PrefsWriter.GetValue(Prefs.GUI_CUSTOM_LAYOUT_SET, false));
			// The stored x must end more than 0.5 local units right of the start.
			Assert.True(PlayerPrefs.GetFloat(Prefs.GUI_LOCALPOSITION + "jumpButtonx") > start.x + 0.5f);

			Clicks("buttonCustomizeButtonPositions", "buttonResetButtonPositions");
			Assert.Equal(start, jump.localPosition);
			NoErrors();
		}

		[Fact]
		public void CharacterSlotsShowEachSlotsProgressAndThePickIsKept()
		{
			// Slot prefs are keyed by slot and mode. Slot_1 progress appears on the Knight label.
			PrefsWriter.SetValue("PLAYER_LEVELSlot_1_Mode_0", 3);
			PrefsWriter.SetValue("TOTAL_COUNTSlot_1_Mode_0", 42);
			Open();
			Clicks("buttonOptions", "buttonCharacterSlots");
			Assert.Contains("label: Knight\\n\\nPlayer level\\n3\\n\\nMuffins\\n42", Shown());
			Assert.Contains("label: Slot 3", Shown());
			Clicks("1", "buttonBackCharacterSlots");
			// Clicking "1" stores CharacterSlot 1, which the menu shows as "2".
			Assert.Equal(1, PrefsWriter.GetValue("CharacterSlot", 0));
			Assert.Contains("textNumberPlayerSlot: 2", Shown());
			NoErrors();
		}

		[Fact]
		public void ALanguageSwitchChangesTheRegisteredTextsAndTheLanguageButton()
		{
			Open();
			// languageButtons1 switches to German, and the registered SOUND label re-renders as
			// "Ton".
			Clicks("buttonOptions", "buttonLanguage", "languageButtons1");
			Assert.Contains("SOUND: Ton", Shown());
			Assert.Contains("label: Deutsch", Shown());
			Assert.Equal(SystemLanguage.German, Language.Instance.CurrentLanguage);
			NoErrors();
		}

		[Fact]
		public void CreditsLinksGameServiceAndQuit()
		{
			Open();
			Clicks("buttonOptions", "buttonCredits");
			Assert.True(OnScreen("buttonBackCredits"));
			// The link and service buttons are checked through their log lines.
			Clicks("buttonBackCredits", "buttonBackOptions", "menuButton", "buttonTwitter", "buttonGameCenter", "buttonLeaderboards", "buttonMoreGames");
			Assert.Contains("twitter.com", Log.ToString());
			Assert.Contains("show leaderboards; not signed in", Log.ToString());
			Assert.Contains("PlayHaven: content request for more_games", Log.ToString());
			// Declining the quit prompt leaves QuitRequested false, and confirming sets it.
			Clicks("buttonQuit", "negativeButton");
			Assert.False(Engine.QuitRequested);
			Clicks("buttonQuit", "positiveButton");
			Assert.True(Engine.QuitRequested);
			NoErrors();
		}

		[Fact]
		public void TheHostListFillsFromWellFormedAnnouncementsOnly()
		{
			Open();
			// Join opens the search screen that listens for host announcements.
			Clicks("buttonMultiplayer", "buttonLocalVersus", "buttonJoin");
			Assert.Contains("Searching for games", Shown());
			using (UdpClient announcer = new UdpClient())
			{
				foreach (string message in new[] { "Rival~42~8", "Rival~x", "Rival", "Rival~3~8" })
				{
					// Announcements are sent as UTF-16 text to the port the search screen listens
					// on.
					byte[] bytes = Encoding.Unicode.GetBytes(message);
					announcer.Send(bytes, bytes.Length, "127.0.0.1", 6767);
					// This waits up to 50 frames with 5 ms sleeps for a host button. Only the last
					// message, "Rival~3~8", adds one; the three before it must leave the list
					// empty.
					for (int i = 0; i < 50 && !OnScreen("hostButton0"); i++)
					{
						Engine.RunFrame();
						Thread.Sleep(5);
					}
					Assert.Equal(message == "Rival~3~8", OnScreen("hostButton0"));
				}
			}
			Assert.Contains("buttonTextMesh: Rival\\nMax level unlocked: Windmill", Shown());
			Click("hostButton0");
			Assert.Contains("Connecting to the server", Shown());
			// 4.5 seconds lets the connection attempt to the announced host run out into the
			// failure message.
			Engine.RunSeconds(4.5f);
			Assert.Contains("textMeshNetworkRelatedMessages: Cannot connect to the server", Shown());
			Click("buttonManualConnect");
			// 300 is out of range for an IPv4 octet, so the address is rejected.
			MainMenuView.Instance.textFieldIp.Text = "300.1.2.3";
			Click("buttonManualConnectEstablishConnection");
			Assert.Contains("textMeshNetworkRelatedMessages: Invalid IP address", Shown());
			NoErrors();
		}
	
		// Waits for at most 15 seconds.
		static void Until(Func<bool> done)
		{
			Until(done, 15f);
		}

		/// <summary>
		/// Script for another copy: wait half a second, then open LAN versus and start a server.
		/// </summary>
		const string HostsAGame = "wait 0.5;click buttonMultiplayer;click buttonLocalVersus;click buttonCreateWifiServer;";

		[Fact]
		public void AGameThatAnotherCopyHostsIsFoundJoinedAndPlayedOnBoth()
		{
			Open();
			Clicks("buttonMultiplayer", "buttonLocalVersus", "buttonJoin");
			StringWriter output = new StringWriter();
			// The host copy waits 6 seconds, prints its screen, starts the level and exits, which
			// gives this copy time to find it and join.
			using (Process host = Copy(HostsAGame + "wait 6;show;click buttonPlayLevelSelectWL;wait 1;", output))
			{
				try
				{
					Until(() => OnScreen("hostButton0"));
					Click("hostButton0");
					Until(() => OnScreen("buttonBackLevelSelectWL"));
					// The joining side gets the level list without its own play button, and the
					// host's level unlocks arrive through RemotePrefs.
					Assert.False(OnScreen("buttonPlayLevelSelectWL"));
					Assert.Equal(1, RemotePrefs.GetLevelStatus("LevelUnlocked0"));
					Until(() => Application.loadedLevelName == Scenes.GamePlay);
					Assert.Equal(2, PrefsWriter.GetValue("LevelToLoad", 0));
					// The host copy must exit by itself within 10 seconds. If it does not, the
					// finally block kills it.
					Assert.True(host.WaitForExit(10000));
				}
				finally
				{
					if (!host.HasExited)
						host.Kill();
				}
			}
			// The host printed this device's name as connected, which is read only after the
			// process has ended.
			Assert.Contains("textMeshMultiplayerStatus: " + ConditionalCompile.DeviceName + "\\nConnected", output.ToString());
		}

		[Fact]
		public void AHostWhoseClientLeavesSaysSoAndAnnouncesAgain()
		{
			Open();
			Clicks("buttonMultiplayer", "buttonLocalVersus", "buttonCreateWifiServer");
			try
			{
				// Peer.dll started in the build folder joins the server this copy created.
				using (Process client = Process.Start(new ProcessStartInfo("dotnet", "Peer.dll 25000") { WorkingDirectory = AppContext.BaseDirectory }))
				{
					// Wait for the client's connection, kill it, then wait for the disconnect
					// message.
					Until(() => Network.connections.Length == 1);
					client.Kill();
					Until(() => Shown().Contains("disconnected"));
				}
				Assert.Matches("textMeshNetworkRelatedMessages: .* - disconnected", Shown());
			}
			finally
			{
				// Disconnecting in finally shuts this copy's server down whether the test passes
				// or fails.
				Network.Disconnect();
			}
		}

		[Fact]
		public void ASecondClientIsToldTheServerIsFull()
		{
			Open();
			Clicks("buttonMultiplayer", "buttonLocalVersus", "buttonJoin");
			// The host script's 15-second wait keeps it running while the second client tries to
			// connect.
			using (Process host = Copy(HostsAGame + "wait 15;", new StringWriter()))
			{
				Process first = null;
				try
				{
					Until(() => OnScreen("hostButton0"));
					// The host stops announcing once the first client is in.
					first = Process.Start(new ProcessStartInfo("dotnet", "Peer.dll 25000") { WorkingDirectory = AppContext.BaseDirectory });
					// With the host no longer announcing, the list goes back to searching.
					Until(() => Shown().Contains("Searching for games"));
					Assert.False(OnScreen("hostButton0"));
					Click("buttonManualConnect");
					// A manual connect to loopback reaches the host directly, and it answers that
					// it is full.
					MainMenuView.Instance.textFieldIp.Text = "127.0.0.1";
					Click("buttonManualConnectEstablishConnection");
					Until(() => Shown().Contains("The server is full"));
					Assert.Contains("textMeshNetworkRelatedMessages: The server is full", Shown());
				}
				finally
				{
					// Both processes are killed here. first stays null if Peer.dll was never
					// started.
					host.Kill();
					if (first != null)
						first.Kill();
				}
			}
		}
	}
}
