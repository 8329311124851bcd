/*
 * Plays the gameplay scene end to end: loading a level, walking, jumping, shooting, gathering
 * muffins, dying and restarting. It also covers the beanstalk level's height counter and section
 * spawning, what the pit does with each kind of object, and the difficulty formulas. Play loads a
 * level and taps past the loading screen, leaving gc and pc set for the test. Key and WalkToMuffin
 * hold keys over frames, and Faller builds loose physics objects for the pit test. Several tests
 * set Instantiator.Instance.ResetEnemySpawner right after Play, before placing enemies or muffins
 * by hand.
 */
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class GamePlayTests : World
	{
		GamePlayController gc;
		PlayerController pc;

		// The gameplay scene for the level, as the menu leaves it: loaded, then the loading screen
		// tapped.
		void Play(int level)
		{
			// The level is chosen through the LevelToLoad pref before the scene loads. The two
			// frames let the scene start so gc and pc can be read, and the tap-to-start text must
			// be showing before the click.
			PlayerPrefs.SetInt("LevelToLoad", level);
			Engine.LoadLevelNow("GamePlay", false);
			Engine.RunFrames(2);
			gc = GamePlayController.Instance;
			pc = gc.playerController;
			Assert.True(gc.LoadingScreenObject.textTapToStart.gameObject.activeInHierarchy);
			Click("loadingScreen");
			Engine.RunFrames(5);
		}


		/// <summary>
		/// The key stays down for the given number of frames. One more frame runs after the
		/// release, so the key is seen as up before the next step.
		/// </summary>
		static void Key(KeyCode key, int frames)
		{
			Input.SetKey(key, true);
			Engine.RunFrames(frames);
			Input.SetKey(key, false);
			Engine.RunFrames(1);
		}

		MuffinScript ActiveMuffin()
		{
			// Returns the first active muffin in the normal pool, or null if none is active.
			return Instantiator.Instance.normalMuffins.Items.Find(m => m.gameObject.activeSelf);
		}

		// Walks the player to the muffin with the arrow keys.
		void WalkToMuffin()
		{
			// The direction is chosen once, toward the muffin's x. The key is held until the
			// gathered count changes or 200 frames pass, so a muffin out of reach ends the walk
			// without a gather instead of looping forever.
			MuffinScript muffin = ActiveMuffin();
			Input.SetKey(muffin.transform.position.x > pc.XForm.position.x ? KeyCode.RightArrow : KeyCode.LeftArrow, true);
			int gathered = GamePlayController.Handler.MuffinsGathered;
			for (int i = 0; i < 200 && GamePlayController.Handler.MuffinsGathered == gathered; i++)
				Engine.RunFrames(1);
			// Both arrows are released because either one may have been pressed.
			Input.SetKey(KeyCode.RightArrow, false);
			Input.SetKey(KeyCode.LeftArrow, false);
			Engine.RunFrames(1);
		}

		[Fact]
		public void ALevelLoadsAndThePlayerWalksJumpsAndGathersAMuffin()
		{
			PrefsWriter.SetValueCSPM<bool>(Prefs.CHARACTER_UNLOCKED + "Mage", true);
			Play(2);
			Instantiator.Instance.ResetEnemySpawner = true;
			Assert.IsType<SinglePlayer>(GamePlayController.Handler);
			Assert.True(pc.Alive);
			Assert.Equal(0.5915878f, pc.XForm.position.y, 3);
			Assert.Equal("0", gc.inGameMuffinCount.text);

			// 30 frames of right arrow move the player 3 to 4 units without changing its height.
			float x = pc.XForm.position.x;
			Key(KeyCode.RightArrow, 30);
			Assert.InRange(pc.XForm.position.x - x, 3f, 4f);
			Assert.Equal(0.5915878f, pc.XForm.position.y, 3);

			// 15 frames of space lift the player above y 2; 45 more frames after the release bring
			// it back to the height it started at.
			Input.SetKey(KeyCode.Space, true);
			Engine.RunFrames(15);
			Assert.True(pc.XForm.position.y > 2f);
			Input.SetKey(KeyCode.Space, false);
			Engine.RunFrames(45);
			Assert.True(pc.HadFirstJumped);
			Assert.Equal(0.5915878f, pc.XForm.position.y, 3);

			WalkToMuffin();
			Assert.Equal("1", gc.inGameMuffinCount.text);
			Assert.Equal(1, GamePlayController.Handler.MuffinsGathered);
			Assert.Equal(PlayerType.CharacterType.Mage, pc.CurrentPlayerType.PlayerCharacterType);
			// Another muffin is active once the first one has been gathered.
			Assert.NotNull(ActiveMuffin());
			NoErrors();
		}

		[Fact]
		public void EnemiesComeInFormationsAndTheirTouchKillsThePlayer()
		{
			Play(3);
			// Waiting just past the initial formation timeout lets the first formation spawn, so
			// an enemy can be found.
			Seconds(DifficultyManager.FORMATION_INITIAL_TIMEOUT + 0.1f);
			EnemyModel enemy = (EnemyModel)Object.FindObjectOfType(typeof(EnemyModel));
			Assert.NotNull(enemy);
			// The enemy is put on the player. Two frames later the touch has killed the player and
			// the after-death menu is up; a restart brings the player back and closes the menu.
			enemy.transform.position = pc.XForm.position;
			Engine.RunFrames(2);
			Assert.False(pc.Alive);
			Assert.True(gc.pauseMenuController.groupAfterDeathMenu.activeSelf);
			GamePlayController.Handler.OnButtonRestartPressed();
			Engine.RunFrames(2);
			Assert.True(pc.Alive);
			Assert.False(gc.pauseMenuController.groupAfterDeathMenu.activeSelf);
			NoErrors();
		}

		[Fact]
		public void AShotKillsTheEnemyInItsWay()
		{
			Play(2);
			Instantiator.Instance.ResetEnemySpawner = true;
			LevelSetUp level = (LevelSetUp)Object.FindObjectOfType(typeof(LevelSetUp));
			EnemyModel enemy = level.smallEnemiesPool.GetChild(0).GetComponent<EnemyModel>();
			// The enemy is taken from the small pool and spawned 3 units to the player's right, in
			// the line of the shot fired with X.
			enemy.Spawn(pc.XForm.position + Vector3.right * 3f, false);
			// The small-enemy death count is read before the shot, so the check counts only this
			// kill, whatever earlier runs left in it.
			int deaths = AchievementManager.STATS_DEAD_COUNT_ENEMY_SMALL;
			Key(KeyCode.X, 2);
			Engine.RunFrames(20);
			Assert.True(enemy.IsDead);
			Assert.False(enemy.gameObject.activeSelf);
			Assert.Equal(deaths + 1, AchievementManager.STATS_DEAD_COUNT_ENEMY_SMALL);
			Assert.Equal(1, pc.CurrentPlayerType.STATS_KILL_COUNT);
			Assert.True(pc.Alive);
		}

		[Fact]
		public void OnTheBeanstalkTheHeightCountsFromTheFirstJumpAndSectionsSpawnAbove()
		{
			// The purchase of all levels clears the demo flag; the beanstalk is the last level.
			PlayerPrefs.SetInt(Prefs.DEMO_MODE_LEVELS, 0);
			// Level 10 runs the beanstalk handler. It starts with two sections, and the counter
			// shows height instead of muffins.
			Play(10);
			Instantiator.Instance.ResetEnemySpawner = true;
			Assert.IsType<SinglePlayerBeanstalk>(GamePlayController.Handler);
			LevelModuleController sections = gc.LevelModuleController;
			Assert.Equal(2, sections.PlatformCount);
			Assert.Equal("0.0 m", gc.inGameMuffinCount.text);

			// Lifting the player by 2 before its first jump still shows 0.0 m: the height counts
			// only from the first jump.
			pc.SetPosition(pc.XForm.position + Vector3.up * 2f);
			Engine.RunFrames(40);
			Assert.Equal("0.0 m", gc.inGameMuffinCount.text);

			// After the muffin is gathered, 60 frames of jump leave the player 3.5 above its
			// start, shown as 3.x m, and a third section has spawned.
			WalkToMuffin();
			Key(KeyCode.Space, 60);
			string height = gc.inGameMuffinCount.text;
			Assert.Matches(new Regex(@"^3\.\d m$"), height);
			Assert.Equal(3.5f, pc.XForm.position.y - 0.5915878f, 2);
			Assert.Equal(3, sections.PlatformCount);

			// Moving 10 units left drops the player below 3, yet the counter keeps the best
			// height, not the current one.
			pc.SetPosition(pc.XForm.position + Vector3.left * 10f);
			Engine.RunFrames(20);
			Assert.True(pc.XForm.position.y < 3f);
			Assert.Equal(height, gc.inGameMuffinCount.text);

			// Into the pit: the height reached, in whole metres, is the level's new record.
			Seconds(2f);
			Assert.False(pc.Alive);
			// The 3.x m reached is kept as a record of 3 under LevelHighScore_8.
			Assert.Equal(3, PrefsWriter.GetValueCSPM<int>("LevelHighScore_8", 0));
			NoErrors();
		}

		[Fact]
		public void ASectionSpawnsOnlyWhileThePlayerIsBelowTheActiveMuffin()
		{
			PlayerPrefs.SetInt(Prefs.DEMO_MODE_LEVELS, 0);
			Play(10);
			Instantiator.Instance.ResetEnemySpawner = true;
			LevelModuleController sections = gc.LevelModuleController;
			MuffinScript muffin = ActiveMuffin();
			// The muffin starts below SpawnHeight, so a player placed above SpawnHeight does not
			// spawn a section. Once the muffin is moved 5 above SpawnHeight, the same player
			// position spawns a third section and SpawnHeight rises above the player.
			Assert.True(muffin.transform.position.y < sections.SpawnHeight);

			pc.SetPosition(new Vector3(0f, sections.SpawnHeight + 1f, 0f));
			Engine.RunFrames(1);
			Assert.Equal(2, sections.PlatformCount);

			muffin.transform.position = new Vector3(3f, sections.SpawnHeight + 5f, 0f);
			pc.SetPosition(new Vector3(0f, sections.SpawnHeight + 1f, 0f));
			Engine.RunFrames(1);
			Assert.Equal(3, sections.PlatformCount);
			Assert.True(sections.SpawnHeight > pc.XForm.position.y);
		}

		[Fact]
		public void WhatFallsIntoThePitIsDealtWithByItsLayer()
		{
			Play(4);
			Instantiator.Instance.ResetEnemySpawner = true;
			LevelSetUp level = (LevelSetUp)Object.FindObjectOfType(typeof(LevelSetUp));
			// Every faller is placed at the FallOffTrigger's position, some offset 4 or 8 units to
			// the side.
			Vector3 pit = ((FallOffTrigger)Object.FindObjectOfType(typeof(FallOffTrigger))).transform.position;
			EnemyModel enemy = level.smallEnemiesPool.GetChild(0).GetComponent<EnemyModel>();
			enemy.Spawn(pit, false);
			MuffinScript muffin = ActiveMuffin();
			muffin.transform.position = pit;
			GameObject shot = Faller("Shot", 23, pit + Vector3.right * 4f, typeof(BaseWeapon));
			GameObject ice = Faller("Ice", 25, pit + Vector3.right * 8f, typeof(IceCube));
			GameObject rock = Faller("Rock", 0, pit + Vector3.left * 4f);
			GameObject ground = Faller("Ground", PlayerController.GROUND_LAYER, pit + Vector3.left * 8f);
			Engine.RunFrames(2);

			// The pit puts the enemy and the muffin back above it and switches off the shot, the
			// ice and the layer-0 rock. The ground-layer object stays active, and the player
			// dropped in afterwards dies.
			Assert.True(enemy.gameObject.activeSelf);
			Assert.True(enemy.transform.position.y > 2f);
			Assert.True(muffin.gameObject.activeSelf);
			Assert.True(muffin.transform.position.y > 0f);
			Assert.False(shot.activeSelf);
			Assert.False(ice.activeSelf);
			Assert.False(rock.activeSelf);
			Assert.True(ground.activeSelf);
			Assert.True(pc.Alive);

			pc.SetPosition(pit);
			Engine.RunFrames(2);
			Assert.False(pc.Alive);
			NoErrors();
		}

		/// <summary>
		/// Builds a named root with the given components, sets its layer, adds a box collider and a
		/// rigidbody, then places it after Build returns.
		/// </summary>
		static GameObject Faller(string name, int layer, Vector3 position, params System.Type[] components)
		{
			GameObject go = null;
			SceneBuilder.Build(() =>
			{
				go = SceneBuilder.Root(name, components);
				go.layer = layer;
				go.AddComponent<BoxCollider>();
				go.AddComponent<Rigidbody>();
				SceneBuilder.Fill(go);
			});
			go.transform.position = position;
			return go;
		}

		[Fact]
		public void DifficultyRisesWithTheMuffinsGathered()
		{
			PlayerPrefs.SetInt("LevelToLoad", 2);
			Engine.LoadLevelNow("GamePlay", false);
			GamePlayHandler handler = GamePlayController.Handler;
			// Difficulty is 0, 1 and 7 at 0, 5 and 40 muffins. The enemy speed multiplier is 0.6,
			// 0.8 and 1 at 0, 5 and 10 muffins, a rise of 0.04 per muffin between these points.
			Assert.Equal(0, DifficultyManager.GetCurrentDifficulty(0));
			Assert.Equal(1, DifficultyManager.GetCurrentDifficulty(5));
			Assert.Equal(7, DifficultyManager.GetCurrentDifficulty(40));
			Assert.Equal(0.6f, DifficultyManager.EnemySpeedMultiplier(0), 3);
			Assert.Equal(0.8f, DifficultyManager.EnemySpeedMultiplier(5), 3);
			Assert.Equal(1f, DifficultyManager.EnemySpeedMultiplier(10), 3);

			// Three enemies on screen in formations of two, half a second apart, on 20 units of
			// walk: 4.8 s at the start of a run, down to 1.47 s from 15 muffins on, at most 5 s.
			Assert.Equal(4.8f, DifficultyManager.TimeBetweenFormations(3, 0, 2, 0.5f), 3);
			// With two enemies on screen the interval is 5 s, the stated cap. Setting 15 gathered
			// muffins on the handler lowers the three-enemy interval from 4.8 s to about 1.47 s.
			Assert.Equal(5f, DifficultyManager.TimeBetweenFormations(2, 0, 2, 0.5f), 3);
			handler.MuffinsGathered = 15;
			Assert.Equal(1.4667f, DifficultyManager.TimeBetweenFormations(3, 0, 2, 0.5f), 3);

			// Last-run muffins are assigned five times before each check. After runs of 5, the
			// handicap is 1 s at 5 muffins and 0 at 15; after runs of 0, it is 1.5 s at 0.
			for (int i = 0; i < 5; i++)
				DifficultyManager.LastRunMuffinsCollected = 5;
			Assert.Equal(1f, DifficultyManager.HandicapTimeBetweenFormations(5), 3);
			Assert.Equal(0f, DifficultyManager.HandicapTimeBetweenFormations(15), 3);
			for (int i = 0; i < 5; i++)
				DifficultyManager.LastRunMuffinsCollected = 0;
			Assert.Equal(1.5f, DifficultyManager.HandicapTimeBetweenFormations(0), 3);
		}

		[Fact]
		public void HarderLevelsAndPrestigeModesStartHarderAndUnlockLater()
		{
			PrefsWriter.SetValueCS<int>(Prefs.PLAYER_MODE, 2);
			PlayerPrefs.SetInt("LevelToLoad", 7);
			Engine.LoadLevelNow("GamePlay", false);
			// Mode 2 on level 7 starts at difficulty 4 instead of 0, but still reaches 7 at 40
			// muffins. Unlocking level 3 asks for 30 muffins and player level 16.
			Assert.Equal(2 + 2, DifficultyManager.GetCurrentDifficulty(0));
			Assert.Equal(7, DifficultyManager.GetCurrentDifficulty(40));
			Assert.Equal(20 + 10, DifficultyManager.MuffinsRequierdToUnlockLevel(3));
			Assert.Equal(6 + 10, DifficultyManager.PlayerLevelRequierdToUnlockLevel(3));
		}

		[Fact]
		public void PlayerLevelsCostMoreXpAndHighScoresEarnStars()
		{
			// A level-up costs 30 at level 1, about 765 at level 10, and keeps rising. For stars,
			// a high score of 9 earns none, 10 earns one, 29 two and 50 five.
			Assert.Equal(30, DifficultyManager.PlayerLevelUpAt(1));
			Assert.InRange(DifficultyManager.PlayerLevelUpAt(10), 760, 770);
			Assert.True(DifficultyManager.PlayerLevelUpAt(11) > DifficultyManager.PlayerLevelUpAt(10));
			Assert.Equal(0, DifficultyManager.StarsToShowBasedOnLevelHighscore(0, 9));
			Assert.Equal(1, DifficultyManager.StarsToShowBasedOnLevelHighscore(0, 10));
			Assert.Equal(2, DifficultyManager.StarsToShowBasedOnLevelHighscore(0, 29));
			Assert.Equal(5, DifficultyManager.StarsToShowBasedOnLevelHighscore(0, 50));
		}

		[Fact]
		public void DraculaSendsMoreBatWavesTheMoreMuffinsWereGathered()
		{
			PlayerPrefs.SetInt("LevelToLoad", 4);
			Engine.LoadLevelNow("GamePlay", false);
			Engine.RunFrames(2);
			LevelSetUp level = (LevelSetUp)Object.FindObjectOfType(typeof(LevelSetUp));
			// Made after the level loads, the Dracula is the one the controller holds as its
			// Dracula.
			Dracula dracula = Make<Dracula>("Dracula");
			Assert.Same(dracula, GamePlayController.Instance.Dracula);

			// 10 gathered muffins give 2 active bats within 4 s; after the spawner is reset, 25
			// give 6.
			GamePlayController.Handler.MuffinsGathered = 10;
			dracula.SpawnBats();
			Seconds(4f);
			Assert.Equal(2, ActiveBats(level));

			Instantiator.Instance.ResetEnemySpawner = true;
			GamePlayController.Handler.MuffinsGathered = 25;
			dracula.SpawnBats();
			Seconds(4f);
			Assert.Equal(2 * 3, ActiveBats(level));
			NoErrors();
		}

		static int ActiveBats(LevelSetUp level)
		{
			int bats = 0;
			// Counts the pool's direct children that are themselves active.
			foreach (Transform bat in level.flyingEnemiesPool)
				if (bat.gameObject.activeSelf)
					bats++;
			return bats;
		}

		[Fact]
		public void AFragmentBurstThrowsThePiecesOutwardThenTheyDrop()
		{
			FragmentsBouncer burst = null;
			ObjectBounceDrop left = null, right = null;
			SceneBuilder.Build(() =>
			{
				GameObject holder = SceneBuilder.Root("Ice", typeof(FragmentsBouncer));
				left = SceneBuilder.Child(holder, "Left", typeof(BoxCollider), typeof(ObjectBounceDrop)).GetComponent<ObjectBounceDrop>();
				right = SceneBuilder.Child(holder, "Right", typeof(BoxCollider), typeof(ObjectBounceDrop)).GetComponent<ObjectBounceDrop>();
				left.transform.position = Vector3.left;
				right.transform.position = Vector3.right;
				burst = holder.GetComponent<FragmentsBouncer>();
			});
			// The burst at the origin hides the holder. The left piece is still active in the
			// hierarchy afterwards, so the pieces no longer hang under the inactive holder.
			burst.ExplodeFragments(Vector3.zero);
			Assert.False(burst.gameObject.activeSelf);
			// Within 0.1 s the pieces that started at x ±1 are past ±1.2, and the right one is
			// still above 0. By 1.6 s it has dropped below 0 and been switched off.
			Seconds(0.1f);
			Assert.True(left.transform.position.x < -1.2f && left.gameObject.activeInHierarchy);
			Assert.True(right.transform.position.x > 1.2f && right.transform.position.y > 0f);
			Seconds(1.5f);
			Assert.True(right.transform.position.y < 0f);
			Assert.False(right.gameObject.activeSelf);
			NoErrors();
		}
	}
}
