/*
 * Drives the loading screen that covers level loading. Show keeps it alive across scene loads and
 * shows the loading text. ShowTip, ShowMonsterStats or ShowCharacterStats then fill the panel.
 * LevelWasLoaded swaps in a platform-specific "press to start" prompt and unlocks the tap handler,
 * which starts the level through GamePlayController.Handler and destroys the screen.
 * ShowErrorMessage instead hands the tap to a caller-supplied handler.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
	public Button forceDisconnectButton;
	
	public TextMesh textTapToStart;
	public TextMesh textLoading;
	
	public TextMesh textTip;
	
	public Renderer statsImage;
	public Renderer statsTransparentImage;
	public TextMesh textStats;
	public TextMesh textStatsCounts;
	public TextMesh textCharacterName;
	
	public FriendsHighscores friendsHighScores;
	
	public GameObject ouyaSymbolRestartU;
	
	public GameObject samsungControllerHelp;
	
	private Button thisButton;
	/// <summary>
	/// Set only by LevelWasLoaded. Until then, taps on this object's Button do nothing.
	/// </summary>
	private bool itsOkToHideTheLoadingScreen = false;
	
	void Awake ()
	{
		// A Button must sit on the same GameObject. Both subscriptions are undone in OnDestroy.
		thisButton = GetComponent <Button>();
		thisButton.clicked += OnButtonTapToStartPressed;
		forceDisconnectButton.clicked += OnForceDisconnectButtonPressed;
	}	
	
	void OnDestroy()
	{
		thisButton.clicked -= OnButtonTapToStartPressed;	
		forceDisconnectButton.clicked -= OnForceDisconnectButtonPressed;
	}
	
	void OnForceDisconnectButtonPressed(object sender, EventArgs args)
	{
		// Hides the button before forwarding the request to the current gameplay handler.
		forceDisconnectButton.gameObject.SetActive(false);
		GamePlayController.Handler.OnButtonForceDisconnectInLoadingScreedPressed(null, null);
	}
	
	public void ShowScores(Dictionary<string, int> friendScores)
	{
		// The friends score board is optional: a missing reference fails this Unity null check and
		// is skipped.
		if (friendsHighScores)
		{
			friendsHighScores.gameObject.SetActive(true);
			friendsHighScores.ShowScores(friendScores);
		}
	}
	
	//called when downloading completes	and you have to tap to start
	public void LevelWasLoaded (bool hideInstantly)
	{
        // With hideInstantly the prompt is skipped entirely: the level is started and the screen
        // is destroyed at once, without setting itsOkToHideTheLoadingScreen.
        if (hideInstantly)
        {
			GamePlayController.Handler.ReadyToStartLevel();
            Destroy(gameObject);
            return;
        }


		// first time any loading screen disappears
		if (EPP.GetInt("FIRST_RUN_PH", 1) == 1) {
			EPP.SetInt ("FIRST_RUN_PH", 0);
		}

		else if (GConst.DemoBuild || GConst.GameFirstLaunchedPromoPeriodIOS) {
			if (!GConst.Use3rdPartyAppStores) {
				PlayHaven.PlayHavenManager.instance.ContentRequest ("loading_screen", true);
			}
		}
        textLoading.gameObject.SetActive(false);
        textTapToStart.gameObject.SetActive(true);
        // Also turns on the prompt's grandparent object, which holds the prompt.
        textTapToStart.transform.parent.parent.gameObject.SetActive(true);

        // The prompt key is picked in this order: Ouya, then SHIELD, Samsung or iOS controllers,
        // then GameStick, and touch otherwise. The Ouya U symbol shows only with English text.
        if (GConst.OuyaBuild)
        {
            textTapToStart.SetText("PRESS_U_TO_START", true);
        
            if (Language.Instance.CurrentLanguage == SystemLanguage.English)
            {
                ouyaSymbolRestartU.SetActive(true);
            }
            else
            {
                ouyaSymbolRestartU.SetActive(false);
            }
        }
        else if (JoyStickInputHelper.IsSHIELD || JoyStickInputHelper.SamsungController || JoyStickInputHelper.IOSControllerConnected)
			textTapToStart.SetText("PRESS_A_TO_START", true);
		else if (GConst.GameStickBuild)
			textTapToStart.SetText("PRESS_X_TO_START", true);
		else
			textTapToStart.SetText("TAP_TO_START", true);

		// Set last, so a tap can start the level only once the prompt is in place.
		itsOkToHideTheLoadingScreen = true;
	}
    
    
	void OnButtonTapToStartPressed(object sender, EventArgs ea)
	{
		if (itsOkToHideTheLoadingScreen) {
				GamePlayController.Handler.ReadyToStartLevel();
				Destroy (gameObject);
		}
	}

	IEnumerator ShowForceDisconnect()
	{
		// Only a multiplayer handler gets the button, and only after 10 seconds of waiting.
		if (GamePlayController.Handler != null && GamePlayController.Handler is MultiPlayerGC )
		{
			yield return new WaitForSeconds (10);
			
			forceDisconnectButton.gameObject.SetActive (true);
		}	
	}
	
	public void ShowErrorMessage(string Message, EventHandler eventOnLoadingClicked)
	{
		textTip.SetText(Message, true);
		textTip.gameObject.SetActive(true);
		textStats.transform.parent.gameObject.SetActive(false);
		
		// Swaps the start handler for the caller's, so a tap now runs the error action and no
		// longer starts the level.
		thisButton.clicked -= OnButtonTapToStartPressed;
		thisButton.clicked += eventOnLoadingClicked;
		forceDisconnectButton.gameObject.SetActive(false);
	}
	
	public void Show()
	{
		// Keeps the screen through scene changes. It goes away only through Destroy in the start
		// paths.
		DontDestroyOnLoad (gameObject);
		gameObject.SetActive(true);
		textLoading.transform.parent.gameObject.SetActive(true);
		textTapToStart.gameObject.SetActive(false);
	}
	
	//called right after awake
	public void ShowTip (string tipMessage)
	{
		// On Samsung builds, the first five calls show the controller help, counted in a stored
		// value. After that, a tip shows when Random.value exceeds 0.3, about 70% of the time, and
		// the help shows otherwise.
		if (GConst.SamsungBuild) {
			int showSamsungControllerHelp = EPP.GetInt ("SAMSUNG_CONTROLLER_SHOW", 0);
			if (showSamsungControllerHelp < 5) {
				EPP.SetInt("SAMSUNG_CONTROLLER_SHOW", showSamsungControllerHelp + 1);
				samsungControllerHelp.gameObject.SetActive (true);
			} else {
				if (UnityEngine.Random.value > 0.3f) {
					ShowTipInternal (tipMessage);
				} else {
					samsungControllerHelp.gameObject.SetActive (true);
				}
			}
		} else {
			ShowTipInternal (tipMessage);
		}
	}

	void ShowTipInternal (string tipMessage)
	{
		// A tip replaces the stats panel and hides the friends scores, so only one of them is
		// visible.
		textTip.SetText(tipMessage, true);
		textTip.gameObject.SetActive(true);
		textStats.transform.parent.gameObject.SetActive(false);
		
		if (friendsHighScores)
		{
			friendsHighScores.gameObject.SetActive(false);
		}
	}
       
    public void ShowMonsterStats(MonsterType monsterType, int killCount, int angryKillCount, int deathsCount)
    {
        // With a friends score board, only the localized kill count is shown. Otherwise kills,
        // angry kills and deaths are listed, spaced by blank lines.
        if (friendsHighScores)
        {
            textStats.SetText(Language.Instance.GetText("KILLS") + "\n\n\n\n", true);
            textStatsCounts.SetText(killCount.ToString() + "\n\n\n\n\n", true);
        }
        else
        {
            textStats.SetText("MONSTER_STATS", true);
            textStatsCounts.SetText(killCount + "\n\n\n\n" + angryKillCount + "\n\n\n\n\n" + deathsCount, true);
        }
		
		textStats.transform.parent.gameObject.SetActive(true);
		textTip.gameObject.SetActive(false);
       

        // The name key uses the enum's number, while the texture path uses the enum's name, e.g.
        // "Paper_" plus the MonsterType member name.
        textCharacterName.SetText("MONSTER_NAME_" + (int)monsterType, true);
       
       
        statsTransparentImage.material.mainTexture = ResourceLoader.LoadTexture("Loading_Paper_Tip/Paper_" + monsterType);
    }

	public void ShowCharacterStats(PlayerType.CharacterType characterType, int useCount, int killsCount, int deathsCount)
	{
		// Same stats layout with use, kill and death counts. The back image is reset to the empty
		// paper and the character's texture goes on the transparent image.
		textStats.SetText("CHARACTER_STATS", true);
		textStatsCounts.SetText(useCount + "\n\n\n\n" + killsCount + "\n\n\n\n\n" + deathsCount, true);

		textStats.transform.parent.gameObject.SetActive(true);
        
        statsImage.material.mainTexture = ResourceLoader.LoadTexture("Loading_Paper_Tip/Paper_Empty");
        

		textTip.gameObject.SetActive(false);
        textCharacterName.SetText("CHARACTER_NAME_" + (int)characterType, true);
        
        statsTransparentImage.material.mainTexture = ResourceLoader.LoadCharacterTexture(characterType, false);
    }

	internal void ShowWaitingForOtherPlayers ()
	{
		// Changes the loading text only; which objects are visible stays the same.
		textLoading.SetText("WAITING_FOR_PLAYERS_2_ROWS", true);
	}
}
