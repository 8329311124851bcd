/*
 * Drives a real level frame by frame: it moves the player onto muffins or into the pit, clicks
 * on-screen buttons by name, and checks the visible text and the saved values. Play sets the
 * shared gc, menu and player fields, so every test calls it before any helper that uses them. The
 * death screen runs its phases over several seconds, so tests wait fixed times before reading its
 * text or the saved XP. Prefs set before Play set up the starting state, such as player level,
 * points, XP or muffin totals.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The pause menu, the death and perk screen, points and achievements in a level.</summary>
	public class PauseDeathTests : World
	{
		/// <summary>
		/// Set by Play; null until a test calls it.
		/// </summary>
		GamePlayController gc;
		PauseMenuController menu;
		PlayerController player;

		void Play(int level)
		{
			gc = StartLevel(level);
			menu = gc.pauseMenuController;
			player = gc.playerController;
		}

		// The player walks onto the muffins that come out, one by one.
		void Gather(int muffins)
		{
			// Waits as many frames as it takes for each muffin to appear, with no frame limit,
			// then puts the player on it and runs three frames so the pickup registers.
			for (int i = 0; i < muffins; i++)
			{
				MuffinScript next;
				while ((next = (MuffinScript)Object.FindObjectOfType(typeof(MuffinScript))) == null)
					Engine.RunFrame();
				player.SetPosition(next.transform.position);
				Engine.RunFrames(3);
			}
			// After Restart the counter starts again from zero, which is why Gather(1) also passes
			// on a second run.
			Assert.Equal(muffins, gc.eventsHandler.MuffinsGathered);
		}

		// Into the pit, then the death screen's bar fills.
		void FallIntoThePit()
		{
			// At y = -6 the player is in the pit, and six seconds is long enough for the death
			// screen's bar to finish.
			player.SetPosition(new Vector3(0f, -6f, 0f));
			Seconds(6f);
			Assert.True(menu.groupAfterDeathMenu.activeSelf);
		}

		// The death screen's restart, then a fresh run.
		static void Restart()
		{
			Click("buttonRestart");
			Engine.RunFrame();
		}


		/// <summary>
		/// The key is held for one frame and released on the next, so the game sees both a press
		/// and a release.
		/// </summary>
		static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			Engine.RunFrame();
			Input.SetKey(key, false);
			Engine.RunFrame();
		}


		/// <summary>
		/// Missing keys read as 0.
		/// </summary>
		static int Saved(string key)
		{
			return PrefsWriter.GetValueCSPM<int>(key, 0);
		}

		[Fact]
		public void EscapePausesStopsTimeAndTheMenuTogglesMusicAndResumes()
		{
			Play(2);
			Press(KeyCode.Escape);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(menu.pauseCamera.enabled);
			Assert.Contains("label: buttonResumeGame", Shown());
			Assert.DoesNotContain("inGameMuffinCount", Shown());
			// With timeScale at 0, 1.2 seconds of frames leave Time.time unchanged.
			float time = Time.time;
			Seconds(1.2f);
			Assert.Equal(time, Time.time);

			Click("buttonOptions");
			Click("buttonMusicToggle");
			// The toggle changes both the stored pref and the live MusicManager flag.
			Assert.False(PrefsWriter.GetValue("MusicOn", true));
			Assert.False(MusicManager.MusicOn);
			Assert.Contains("label: Music\\nOff", Shown());
			Click("buttonOptionsBack");
			Click("buttonResumeGame");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(menu.pauseCamera.enabled);
			Assert.DoesNotContain("buttonResumeGame", Shown());
			Assert.Contains("inGameMuffinCount: 0", Shown());

			// Escape resumes too.
			Press(KeyCode.Escape);
			// The first Escape pauses and the second, half a second later, resumes.
			Seconds(0.5f);
			Press(KeyCode.Escape);
			Assert.Equal(1f, Time.timeScale);
			NoErrors();
		}

		[Fact]
		public void ThePauseMenusLayoutEditorResetsAndSavesTheControls()
		{
			Play(2);
			Press(KeyCode.Escape);
			Seconds(1.2f);
			// The order matters: options opens the layout editor, reset restores the buttons, and
			// back saves them and sets the custom-layout flag.
			foreach (string button in new[] { "buttonOptions", "buttonSetGameplayButtonPositions", "buttonResetButtonPositions", "buttonBackButtonPositions" })
				Click(button);
			Assert.True(PrefsWriter.GetValue(Prefs.GUI_CUSTOM_LAYOUT_SET, false));
			// A NaN default tells a missing key apart from any stored float, including 0.
			Assert.False(float.IsNaN(PlayerPrefs.GetFloat(Prefs.GUI_LOCALPOSITION + "jumpButtonx", float.NaN)));
			NoErrors();
		}

		[Fact]
		public void QuitWithConfirmationSavesTheRunToDiskAndOpensTheMenu()
		{
			string file = Path.GetTempFileName();
			try
			{
				// From here on the prefs are kept in the temporary file instead of in memory.
				PlayerPrefs.UseFile(file);
				PrefsWriter.SetValue("FIRST_TIME_RUNNING_GAME", false);
				Play(2);
				Gather(1);
				Press(KeyCode.Escape);
				Seconds(1.2f);
				Click("buttonQuitToMenu");
				Assert.DoesNotContain("buttonResumeGame", Shown());
				Click("buttonQuitYes");
				Engine.RunFrames(2);
				Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
				Assert.Equal(1f, Time.timeScale);
				// Opening the file again reloads it from disk, so the asserts read what the quit
				// wrote rather than values still in memory.
				PlayerPrefs.UseFile(file);
				Assert.Equal(1, Saved("TOTAL_COUNT"));
				Assert.Equal(20, Saved("XP"));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void QuittingTheGameSavesTheRun()
		{
			Play(2);
			Gather(1);
			// Quitting plus one frame is enough to save the run: one muffin gives a total count of
			// 1 and 20 XP.
			Application.Quit();
			Engine.RunFrame();
			Assert.Equal(1, Saved("TOTAL_COUNT"));
			Assert.Equal(1, Saved("LevelHighScore_0"));
			Assert.Equal(20, Saved("XP"));
		}

		[Fact]
		public void TheDeathScreenFillsTheBarWithTheRunsXpAndTheLevelBonus()
		{
			PrefsWriter.SetValueCSPM("PLAYER_LEVEL", 2);
			Play(3);
			Gather(2);
			// This test steps through the death screen itself rather than using FallIntoThePit: at
			// 0.5 s it shows the run's 40 XP (2 muffins × 20), and 2 s later the Forest's level
			// bonus.
			player.SetPosition(new Vector3(0f, -6f, 0f));
			Seconds(0.5f);
			Assert.Contains("multiplierText: +40", Shown());
			Seconds(2f);
			Assert.Contains("multiplierText: +10% level bonus", Shown());
			Seconds(3f);
			// 40 XP on the Forest (x1.1): 44 of the 100 that level 2 needs.
			Assert.Equal(44, Saved("XP"));
			Assert.Equal(2, Saved("TOTAL_COUNT"));
			Assert.Contains("playerLevelText: Level 2", Shown());
			// 44 of the 100 XP needed gives a bar scale of 0.44, checked to two decimals.
			Assert.Equal(0.44f, menu.XpProgressBar.bar.localScale.x, 2);
			// The run's XP is zeroed once it has been banked.
			Assert.Equal(0, gc.eventsHandler.XpGathered);
			NoErrors();
		}

		[Fact]
		public void ALevelUpGivesAPointAndUnlocksTheLevelOfThatPlayerLevel()
		{
			// 25 plus the muffin's 20 makes 45. Reaching level 2 with 15 left means the step costs
			// 30, and the level-up also grants one point and unlocks level 1 only.
			PrefsWriter.SetValueCSPM("XP", 25);
			Play(2);
			Gather(1);
			FallIntoThePit();
			Assert.Equal(2, Saved("PLAYER_LEVEL"));
			Assert.Equal(15, Saved("XP"));
			Assert.Equal(1, PrefsWriter.GetValueCS("L.U.P.", 0));
			Assert.True(PrefsWriter.GetValueCSPM("LevelUnlocked1", false));
			Assert.False(PrefsWriter.GetValueCSPM("LevelUnlocked2", false));
			Assert.Contains("playerLevelText: Level 2", Shown());
			Assert.Contains("notificationBadgeText: 1", Shown());
			Assert.Contains("messageText: Forest\\nLevel unlocked!", Shown());
			// The tutorial's pop-up goes straight to the Forest.
			Click("positiveButton");
			Engine.RunFrames(2);
			Assert.Equal(3, GamePlayController.Instance.LEVEL_ACTUALLY_LOADED);
			NoErrors();
		}

		[Fact]
		public void PointsLevelUpAnUnlockedCharacterUpToItsMax()
		{
			// With 3 points, the first two presses raise the Knight from 0 to its maximum of 2.
			// The third press does nothing, so 1 point is left.
			PrefsWriter.SetValueCS("L.U.P.", 3);
			Play(2);
			FallIntoThePit();
			Click("buttonLevelUpCharacters");
			Assert.Contains("pointsText: Points: \\n3", Shown());
			Click("Card00");
			Assert.Contains("textLevelZoomedIn: Level 0", Shown());
			Click("buttonLevelUp");
			Click("buttonLevelUp");
			Click("buttonLevelUp");
			Assert.Equal(2, Saved("Knight"));
			Assert.Equal(1, PrefsWriter.GetValueCS("L.U.P.", 0));
			Assert.Contains("pointsText: Points: \\n1", Shown());
			Assert.Contains("textLevelZoomedIn: Max Level", Shown());
			NoErrors();
		}

		[Fact]
		public void APerkSlotBoughtWithAPointIsChosenAndSavedForTheNextRun()
		{
			PrefsWriter.SetValueCS("L.U.P.", 1);
			Play(2);
			FallIntoThePit();
			// The perk list is hidden until a slot is bought.
			Assert.False(menu.perkScrollList1.gameObject.activeSelf);
			Click("buttonLevelUpCharacters");
			Click("Card19");
			Click("buttonLevelUp");
			Click("buttonBackFromLvlUpCharacters");
			// The list holds the perk and "no perk", on which it starts.
			Assert.Contains("label: Perk 1", Shown());
			Assert.Equal("No perk", menu.perkScrollList1.SelectedItem.GetComponentInChildren<TextMesh>().text);
			// The list item is clicked through its screen position, converted from world space
			// with the main camera.
			Vector3 perk = Camera.main.WorldToScreenPoint(menu.perkScrollList1.GetItem(0).transform.position);
			Input.SetMouse(perk, true);
			Engine.RunFrame();
			Input.SetMouse(perk, false);
			Engine.RunFrame();
			Click("buttonRestart");
			// After the restart the choice is saved and the perk is active, with its button
			// showing.
			Assert.Equal(1, Saved("PERK_1"));
			Assert.True(player.Alive);
			Assert.True(player.ActivePerk[(int)PerkType.Perk1]);
			Assert.True(gc.inputController.buttonPerk.gameObject.activeSelf);
			NoErrors();
		}

		[Fact]
		public void AnAchievementIsPostedOnceAtItsThresholdWithAPopUp()
		{
			// Starting the counter at 98 means the first death brings it to 99 without a post, and
			// the second reaches 100 and posts.
			PrefsWriter.SetValue("1196892", 98);
			Play(2);
			FallIntoThePit();
			Assert.Equal(99, PrefsWriter.GetValue("1196892", 0));
			Assert.DoesNotContain("Consolation Prize", Log.ToString());
			Restart();
			player.SetPosition(new Vector3(0f, -6f, 0f));
			Seconds(0.5f);
			Assert.Contains("Achievement unlocked\\nConsolation Prize", Shown());
			Assert.True(PrefsWriter.GetValue("1196892_POSTED", false));
			Assert.Contains("post achievement 1196892 at 100%", Log.ToString());
			// The pop-up is gone three seconds after it appears.
			Seconds(3f);
			Assert.DoesNotContain("Consolation Prize", Shown());
			Restart();
			player.SetPosition(new Vector3(0f, -6f, 0f));
			Seconds(3f);
			Assert.Equal(100, PrefsWriter.GetValue("1196892", 0));
			// After the third death the counter stays at 100, and only one post line shows that
			// the achievement is posted a single time.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log.ToString(), "1196892 at 100%"));
			NoErrors();
		}

		[Fact]
		public void TheDeathKeepsStatisticsPerCharacterAndMonster()
		{
			Play(2);
			// A small enemy from the pool is hit for 1000 by the Knight, so the run records a kill
			// before the death.
			EnemyModel small = ((LevelSetUp)Object.FindObjectOfType(typeof(LevelSetUp))).smallEnemiesPool.GetChild(0).GetComponent<EnemyModel>();
			small.OnHit(new WeaponTable.AttackInfo(1000f, player, 1, PlayerType.CharacterType.Knight));
			FallIntoThePit();
			Assert.Equal(1, Saved("KilledBy_" + MonsterType.Monster0));
			Assert.Equal(1, Saved("deadManWalking_Knight"));
			Assert.Equal(1, Saved("KillerOnTheRoad_Knight"));
			Assert.Equal(1, Saved("UserUsed_Knight"));
			Assert.Equal(1, PrefsWriter.GetValue("1196822", 0));
			// The next death counts only its own run.
			Restart();
			player.SetPosition(new Vector3(0f, -6f, 0f));
			Seconds(1f);
			Assert.Equal(1, Saved("KilledBy_" + MonsterType.Monster0));
			Assert.Equal(2, Saved("deadManWalking_Knight"));
			NoErrors();
		}

		[Fact]
		public void TheTotalMuffinsUnlockCharactersAndAMuffinTurnsTheHeroIntoAnUnlockedOne()
		{
			// 25 saved muffins plus 1 gathered makes 26, which unlocks the Mage but not the Gnome.
			PrefsWriter.SetValueCSPM(Prefs.MUFFIN_COUNT, 25);
			Play(2);
			Gather(1);
			FallIntoThePit();
			Assert.True(PrefsWriter.GetValueCSPM(Prefs.CHARACTER_UNLOCKED + "Knight", false));
			Assert.True(PrefsWriter.GetValueCSPM(Prefs.CHARACTER_UNLOCKED + "Mage", false));
			Assert.False(PrefsWriter.GetValueCSPM(Prefs.CHARACTER_UNLOCKED + "Gnome", false));
			Restart();
			// On the next run a muffin turns the hero into the unlocked Mage and counts a use of
			// it.
			Gather(1);
			Assert.Equal(PlayerType.CharacterType.Mage, player.CurrentPlayerType.PlayerCharacterType);
			Assert.Equal(1, Saved("UserUsed_Mage"));
		}

		[Fact]
		public void TheDemoStopsXpAtPlayerLevelTwenty()
		{
			// At player level 20 no XP is kept and the level does not rise.
			PrefsWriter.SetValueCSPM("PLAYER_LEVEL", 20);
			Play(2);
			Gather(1);
			FallIntoThePit();
			Assert.Equal(0, Saved("XP"));
			Assert.Equal(20, Saved("PLAYER_LEVEL"));
			Assert.Contains("playerLevelText: Max Player level", Shown());
		}

		[Fact]
		public void APrestigeModeAddsItsMultiplierToTheXp()
		{
			PrefsWriter.SetValueCS("PlayerMode", 1);
			PrefsWriter.SetValueCSPM("PLAYER_LEVEL", 2);
			Play(2);
			Gather(1);
			player.SetPosition(new Vector3(0f, -6f, 0f));
			// 2.2 seconds reaches the screen's multiplier phase.
			Seconds(2.2f);
			Assert.Contains("multiplierText: +50% Prince Multiplier", Shown());
			// 20 XP and half of it again.
			Assert.Equal(30, Saved("XP"));
		}

		[Fact]
		public void BuyingPointsFailsUnpaidAndCreditsThemWhenPaid()
		{
			Play(2);
			FallIntoThePit();
			Click("buttonLevelUpCharacters");
			Click("buttonBuyPoints");
			Click("buttonBuyPoints5");
			Engine.RunFrames(2);
			Assert.Contains("buyPointsConnectionMessage: Transaction cancelled.", Shown());
			Assert.Equal(0, PrefsWriter.GetValueCS("L.U.P.", 0));
			Click("buttonFinishTransaction");
			// This static flag makes the next purchase succeed.
			GoogleIAB.PaidForTests = true;
			Click("buttonBuyPoints");
			Click("buttonBuyPoints5");
			// Three frames let the paid purchase complete and credit the 5 points.
			Engine.RunFrames(3);
			Assert.Contains("buyPointsConnectionMessage: You have received 5 level-up points", Shown());
			Assert.Equal(5, PrefsWriter.GetValueCS("L.U.P.", 0));
		}

		[Fact]
		public void ALockedCardOffersAllTheCharactersWhosePurchaseFailsUnpaid()
		{
			Play(2);
			FallIntoThePit();
			Click("buttonLevelUpCharacters");
			// Card05 is locked, so it shows no level text.
			Click("Card05");
			Assert.DoesNotContain("textLevelZoomedIn", Shown());
			Click("buttonUnlockAllLevels");
			Engine.RunFrames(2);
			Assert.Contains("buyPointsConnectionMessage: Transaction cancelled.", Shown());
			// The cancel message is still there after 20 seconds; it stays until the transaction
			// is finished.
			Seconds(20f);
			Assert.Contains("buyPointsConnectionMessage: Transaction cancelled.", Shown());
			Assert.True(GConst.DemoModeCharacters);
			Click("buttonFinishTransaction");
			Assert.Contains("label: Mage", Shown());
			NoErrors();
		}
	}
}
