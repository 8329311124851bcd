using System;
using System.Diagnostics;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Multiplayer on the beanstalk: this copy buys all levels and hosts, another copy of the start
	/// joins through the LAN menu; and the rules, in one copy.
	/// </summary>
	public class MultiplayerTests : World
	{
		readonly StringWriter output = new StringWriter();
		Process copy;

		public override void Dispose()
		{
			if (copy != null && !copy.HasExited)
				copy.Kill();
			base.Dispose();
			Network.Disconnect();
			GoogleIAB.PaidForTests = false;
		}

		// Waits for at most 20 seconds.
		static bool Until(Func<bool> done)
		{
			return Until(done, 20f);
		}



		string Printed()
		{
			lock (output)
				return output.ToString();
		}

		// It searches in the menu that the mode's clicks open, joins the first host it finds, taps
		// to start once the level is in, then plays the commands.
		void Join(string modeButtons, string commands)
		{
			copy = Copy("wait 0.5;" + modeButtons + ";click buttonJoin;show;wait 8;click hostButton0;wait 8;click loadingScreen;" + commands, output);
		}

		// This copy: all levels bought through the menu, then, once the other copy searches, a LAN
		// server in the menu that the mode's clicks open; the beanstalk is played when the other is in.
		void HostTheBeanstalk(string modeButtons)
		{
			PrefsWriter.SetValue("FIRST_TIME_RUNNING_GAME", false);
			PrefsWriter.SetValueCSPM("LevelUnlocked0", true);
			PrefsWriter.SetValueCSPM("LevelUnlocked8", true);
			Engine.LoadLevelNow(Scenes.MainMenu, false);
			Engine.RunFrames(2);
			GoogleIAB.PaidForTests = true;
			foreach (string name in new[] { "buttonSinglePlayer", "level4", "buttonForceUnlockLevel", "buttonUnlockAllLevels" })
				Click(name);
			Engine.RunFrames(3);
			Click("buttonPurchaseFinish");
			Assert.True(Until(() => Printed().Contains("Searching for games")), Printed());
			foreach (string command in modeButtons.Split(';'))
				Click(command.Substring(6));
			Click("buttonCreateWifiServer");
			Assert.True(Until(() => Network.connections.Length == 1 && Commands.FindClickable("buttonPlayLevelSelectWL") != null), Printed());
			Play(2f);
			Click("level8");
			Click("buttonPlayLevelSelectWL");
			Assert.True(Until(() => Shown().Contains("textTapToStart") || GamePlayController.Instance && !GamePlayController.Instance.LoadingScreenObject), Printed());
			if (Shown().Contains("textTapToStart"))
				Click("loadingScreen");
		}

		static void Jump()
		{
			Input.SetKey(KeyCode.Space, true);
			Engine.RunFrames(3);
			Input.SetKey(KeyCode.Space, false);
		}

		// Runs the round in real time a while.
		static void Play(float seconds)
		{
			Until(() => (seconds -= Engine.FrameTime) <= 0f);
		}

		static void Walk(KeyCode key, float seconds)
		{
			Input.SetKey(key, true);
			Play(seconds);
			Input.SetKey(key, false);
		}

		static PlayerController Local { get { return GamePlayController.Instance.playerController; } }

		// Versus, one round: the host climbs, the other copy falls below its height and loses at
		// once; both restart and the next round is on.
		void PlayAVersusRound(string modeButtons)
		{
			Join(modeButtons, "wait 4;show;key LeftArrow 80;wait 6;show;click buttonRestart;wait 4;show;wait 10");
			HostTheBeanstalk(modeButtons);
			Assert.True(Until(() => Local.Alive), Printed());
			Play(0.5f);
			Jump();
			Play(1.5f);
			Assert.Matches(@"^3\.\d m\n0\.0 m$", GamePlayController.Instance.inGameMuffinCount.text);
			Assert.True(Until(() => Shown().Contains("You won this beanstalk round")), Printed());
			Play(2f);
			Click("buttonRestart");
			Assert.True(Until(() => Local.Alive), Printed());
			Assert.True(Until(() => Printed().Contains("You lost this beanstalk round") && Printed().LastIndexOf("inGameMuffinCount: 0.0 m\\n0.0 m") > Printed().IndexOf("You lost")), Printed());
			Assert.Matches(@"inGameMuffinCount: 0\.0 m\\n3\.\d m", Printed());
		}

		// Co-op: the host climbs (the shared height), the other copy falls; the host picks up its
		// muffin and it is back; then both fall and the record is saved.
		void PlayACoopRun(string modeButtons, string recordKey)
		{
			Join(modeButtons, "wait 3;click buttonRestart;wait 4;key LeftArrow 80;wait 8;show;key LeftArrow 80;wait 4;show;wait 10");
			HostTheBeanstalk(modeButtons);
			Assert.True(Until(() => Shown().Contains("Tap here to start")), Printed());
			Play(2f);
			Click("buttonRestart");
			Assert.True(Until(() => Local.Alive), Printed());
			Play(0.5f);
			Jump();
			Assert.True(Until(() => Shown().Contains("Pick up his muffin")), Printed());
			GameObject other = System.Linq.Enumerable.First(Engine.LiveObjects(), go => go.name == "Player1");
			Transform muffin = Instantiator.Instance.GetMuffinForPlayerController(other.GetComponent<PlayerController>()).transform;
			Input.SetKey(KeyCode.RightArrow, true);
			Until(() => Local.transform.position.x >= muffin.position.x);
			Input.SetKey(KeyCode.RightArrow, false);
			Jump();
			Assert.True(Until(() => other.activeSelf && other.GetComponent<PlayerController>().Alive), Printed());
			Walk(KeyCode.RightArrow, 1.5f);
			Assert.True(Until(() => PrefsWriter.GetValue(recordKey, 0) >= 4), Printed());
			Assert.Matches(@"inGameMuffinCount: [3-9]\.\d m\n", Printed());
		}

		// The other copy hosts the first level; this one joins: its enemies come out and go where
		// the server's are (the server streams them, this copy's NetworkEnemySync follows).
		[Fact]
		public void EnemiesFollowTheServers()
		{
			PrefsWriter.SetValue("FIRST_TIME_RUNNING_GAME", false);
			Engine.LoadLevelNow(Scenes.MainMenu, false);
			Engine.RunFrames(2);
			foreach (string name in new[] { "buttonMultiplayer", "buttonLocalVersus", "buttonJoin" })
				Click(name);
			copy = Copy("wait 0.5;click buttonMultiplayer;click buttonLocalVersus;click buttonCreateWifiServer;wait 8;click buttonPlayLevelSelectWL;wait 3;click loadingScreen;wait 30", output);
			Assert.True(Until(() => Commands.FindClickable("hostButton0") != null), Printed());
			Click("hostButton0");
			Assert.True(Until(() => Shown().Contains("textTapToStart")), Printed());
			Click("loadingScreen");
			EnemyModel enemy = null;
			Assert.True(Until(() => (enemy = (EnemyModel)UnityEngine.Object.FindObjectOfType(typeof(EnemyModel))) != null), Printed());
			Play(1f);
			NetworkEnemySync sync = enemy.GetComponent<NetworkEnemySync>();
			Vector2 streamed = (Vector2)typeof(NetworkEnemySync).GetField("positionReceived", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sync);
			Assert.True(sync.enabled);
			Assert.NotEqual(Vector2.zero, streamed);
			Assert.True(Vector2.Distance(streamed, enemy.Position) < 0.5f, streamed + " " + enemy.Position);
		}

		[Fact]
		public void LanVersusOnTheBeanstalk()
		{
			PlayAVersusRound("click buttonMultiplayer;click buttonLocalVersus");
			Assert.IsType<MultiPlayerVersusBeanstalk>(GamePlayController.Handler);
		}

		[Fact]
		public void LanCoopOnTheBeanstalk()
		{
			PlayACoopRun("click buttonMultiplayer;click buttonLocalCoop", "LocalCoopScore10");
			Assert.IsType<MultiPlayerCOOPLocalBeanstalk>(GamePlayController.Handler);
		}

		[Fact]
		public void OnlineVersusOnTheBeanstalk()
		{
			PlayAVersusRound("click buttonMultiplayer;click buttonMultiplayerOnline;click buttonOnlineVersus");
			Assert.IsType<MultiPlayerGCBeanstalk>(GamePlayController.Handler);
		}

		[Fact]
		public void OnlineCoopOnTheBeanstalk()
		{
			PlayACoopRun("click buttonMultiplayer;click buttonMultiplayerOnline;click buttonOnlineCoop", "OnlineCoopScore10");
			Assert.Equal("MultiPlayerCOOPGCBeanstalk", GamePlayController.Handler.GetType().Name);
		}

		// A member of the handler, found by name through its classes (fields, properties, methods).
		static object Member(object target, string name, params object[] args)
		{
			const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				if (args.Length == 0 && t.GetField(name, all) != null)
					return t.GetField(name, all).GetValue(target);
				if (args.Length == 0 && t.GetProperty(name, all) != null)
					return t.GetProperty(name, all).GetValue(target);
				foreach (System.Reflection.MethodInfo m in t.GetMethods(all))
					if (m.Name == name && m.GetParameters().Length == args.Length)
						return m.Invoke(target, args);
			}
			throw new MissingMemberException(name);
		}

		// The beanstalk on the server's copy alone, the round started by both players' word.
		static GamePlayHandler StartTheBeanstalk(PlayMode mode)
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Network.InitializeServer(1, port, false);
			PrefsWriter.SetValue("LevelToLoad", 10);
			PrefsWriter.PlayMode = mode;
			Engine.LoadLevelNow(Scenes.GamePlay, false);
			Engine.RunFrames(3);
			GamePlayHandler handler = GamePlayController.Handler;
			if (mode == PlayMode.MultiplayerCOOPLocal)
				handler.ReadyToStartLevel();
			Member(handler, "ThisPlayerIsReadyToRestartRPC", 0);
			Member(handler, "ThisPlayerIsReadyToRestartRPC", 1);
			Engine.RunFrames(40);
			return handler;
		}

		[Fact]
		public void EachModePlaysItsHandlerTheBeanstalkItsOwn()
		{
			PlayMode[] modes = { PlayMode.MultiplayerVSLocal, PlayMode.MultiplayerCOOPLocal, PlayMode.MultiplayerVSOnline, PlayMode.MultiplayerCOOPOnline };
			string[] beanstalk = { "MultiPlayerVersusBeanstalk", "MultiPlayerCOOPLocalBeanstalk", "MultiPlayerGCBeanstalk", "MultiPlayerCOOPGCBeanstalk" };
			for (int i = 0; i < modes.Length; i++)
				foreach (int level in new[] { 2, 10 })
				{
					PrefsWriter.SetValue("LevelToLoad", level);
					PrefsWriter.PlayMode = modes[i];
					Engine.LoadLevelNow(Scenes.GamePlay, false);
					Assert.Equal(level == 10 ? beanstalk[i] : i < 2 ? "MultiPlayerVersus" : "MultiPlayerGC", GamePlayController.Handler.GetType().Name);
					Assert.Same(GamePlayController.Instance.gameObject, GamePlayController.Handler.gameObject);
				}
		}

		[Fact]
		public void TheHigherPlayerWinsARoundAndThreeRoundsTheMatch()
		{
			GamePlayHandler h = StartTheBeanstalk(PlayMode.MultiplayerVSLocal);
			PlayerController other = (PlayerController)Member(h, "RemotePlayerController");
			// The other dies higher: this player has to pass that height, and wins once it does.
			Local.HadFirstJumped = true;
			Member(h, "PlayerDiedBSRPC", 1, 3f);
			Assert.Contains("Climb higher than your opponent!", Shown());
			Local.SetPosition(new Vector3(0f, 4.5f, 0f));
			Engine.RunFrame();
			Assert.Contains("messageText: You won this beanstalk round", Shown());
			Assert.Equal(1, ((System.Collections.Generic.Dictionary<PlayerController, int>)Member(h, "versusWins"))[Local]);
			GamePlayController.Instance.popUpSystem.HidePopUpMessage();
			GamePlayController.Instance.popUpSystem.HidePopUpMessage();
			// Dying below the other's height ends the round at once: three lost rounds lose the match.
			for (int round = 0; round < 3; round++)
			{
				Member(h, "RestartLevel");
				other.HadFirstJumped = true;
				other.GetComponent<NetworkPlayerSync>().ResetPosition(new Vector3(0f, 4.1f, 0f));
				Engine.RunFrames(2);
				Assert.Matches(@"^0\.0 m\n3\.\d m$", GamePlayController.Instance.inGameMuffinCount.text);
				Member(h, "PlayerDiedBSRPC", 0, 1f);
				Assert.False(other.gameObject.activeSelf);
				Assert.Contains("messageText: You lost this beanstalk round", Shown());
				GamePlayController.Instance.popUpSystem.HidePopUpMessage();
				Assert.Equal(round == 2, Shown().Contains("messageText: You lose!"));
				GamePlayController.Instance.popUpSystem.HidePopUpMessage();
			}
			Assert.Equal(0, ((System.Collections.Generic.Dictionary<PlayerController, int>)Member(h, "versusWins"))[other]);
		}

		// Online, this copy in a locale with a decimal comma: this player dies first and waits, the
		// other copy's death (its height written as the peers write numbers) ends the round, and its
		// word that the round is over does not end it again.
		[Fact]
		public void OnlineVersusReadsTheOthersHeightInAnyLocaleAndEndsTheRoundOnce()
		{
			Make<TestGCWithRPC>("TestGCWithRPC");
			PrefsWriter.SetValue("LevelToLoad", 10);
			PrefsWriter.PlayMode = PlayMode.MultiplayerVSOnline;
			Engine.LoadLevelNow(Scenes.GamePlay, false);
			Engine.RunFrames(3);
			GamePlayHandler h = GamePlayController.Handler;
			Member(h, "OtherPlayerHasLoadedAckGC", new byte[1]);
			Engine.RunFrames(3);
			PlayerController other = (PlayerController)Member(h, "RemotePlayerController");
			System.Collections.Generic.Dictionary<PlayerController, float> heights = (System.Collections.Generic.Dictionary<PlayerController, float>)Member(h, "heightReachedPerPlayer");
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				Member(h, "PlayerDiedBSRPC", Local.PlayerID, 2f);
				Assert.True((bool)Member(h, "waitingForOtherToFinish"));
				Member(h, "PlayerDiedBSGC", System.Text.Encoding.UTF8.GetBytes(other.PlayerID + ",1.5"));
				Assert.Equal(1.5f, heights[other]);
				Member(h, "ForceEnterDeathScreenGC", new byte[1]);
				Assert.Equal(2, (int)Member(h, "deadPlayers"));
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		// The client's enemies follow the server's state; before any has come in they keep their way.
		[Fact]
		public void AClientsEnemyWaitsForTheServersState()
		{
			PrefsWriter.SetValue("LevelToLoad", 2);
			PrefsWriter.PlayMode = PlayMode.MultiplayerVSLocal;
			Engine.LoadLevelNow(Scenes.GamePlay, false);
			Engine.RunFrames(3);
			EnemyModel enemy = System.Linq.Enumerable.First(Engine.LiveObjects(), go => go.GetComponent<EnemyModel>() != null).GetComponent<EnemyModel>();
			enemy.Spawn(new Vector3(-7f, 1f, 0f), false);
			Engine.RunFrames(15);
			Assert.True(enemy.GetComponent<NetworkEnemySync>().enabled);
			Assert.Equal(1, enemy.MovementDirectionSign);
			Assert.True(enemy.Position.x > -7f);
		}

		[Fact]
		public void SuddenDeathWarnsThePlayerLeftBelow()
		{
			GamePlayHandler h = StartTheBeanstalk(PlayMode.MultiplayerVSLocal);
			PlayerController other = (PlayerController)Member(h, "RemotePlayerController");
			LevelModuleController sections = GamePlayController.Instance.LevelModuleController;
			Local.HadFirstJumped = other.HadFirstJumped = true;
			// Above the newest section, not yet high enough for the next one.
			other.GetComponent<NetworkPlayerSync>().ResetPosition(sections.currentModule.transform.position + Vector3.up * 0.1f);
			Engine.RunFrames(2);
			Assert.True(GamePlayController.Instance.suppedDeathIcon.gameObject.activeSelf);
			Member(h, "PlayerDiedBSRPC", 1, 9f);
			Engine.RunFrames(2);
			Assert.False(GamePlayController.Instance.suppedDeathIcon.gameObject.activeSelf);
		}

		[Fact]
		public void ADeadTeammateIsRevivedByPickingUpTheirMuffinButNotAtChristmas()
		{
			GamePlayHandler h = StartTheBeanstalk(PlayMode.MultiplayerCOOPLocal);
			PlayerController other = (PlayerController)Member(h, "RemotePlayerController");
			Member(h, "PlayerDiedRPC", 1);
			MuffinScript hers = Instantiator.Instance.GetMuffinForPlayerController(other);
			GamePlayController.Instance.LEVEL_ACTUALLY_LOADED = 8;
			h.OnPlayerTouchedMuffin(Local, hers);
			Assert.False(other.gameObject.activeSelf);
			GamePlayController.Instance.LEVEL_ACTUALLY_LOADED = 10;
			h.OnPlayerTouchedMuffin(Local, hers);
			Assert.True(other.gameObject.activeSelf && other.Alive);
			NoErrors();
		}
	}
}
