using UnityEngine;
using System;

/// <summary>
/// A character's card in the level-up menu. A tap on an unlocked card (enough muffins gathered)
/// zooms it in and shows the character's level; its level-up button spends levelUpCost level-up
/// points for the next level, up to maxLevel. A tap on a locked card in the demo offers the
/// characters for sale. One card is zoomed in at a time.
/// </summary>
public class CharacterCard : MonoBehaviour
{
	public static CharacterCard theMenuThatIsZooming;

	public int muffinsRequiredToUnlock;
	public PlayerType.CharacterType playerType;
	// Its parent's parent is the zoomed-in part of the card.
	public TextMesh textLevelZoomedIn;
	public Button buttonCard;
	public Button buttonLevelUp;
	public int maxLevel = 2;
	public int levelUpCost = 1;
	public float zoomScale = 2f;
	public float zoomTime = 0.3f;

	Vector3 normalScale;

	GameObject ZoomedIn
	{
		get { return textLevelZoomedIn.transform.parent.parent.gameObject; }
	}

	int Level
	{
		get { return PrefsWriter.GetValueCSPM<int>(playerType.ToString(), 0); }
	}

	void Awake()
	{
		normalScale = transform.localScale;
		buttonCard.clicked += OnCardClicked;
		buttonLevelUp.clicked += OnLevelUpClicked;
	}

	void OnCardClicked(object sender, EventArgs ea)
	{
		if (theMenuThatIsZooming == this)
		{
			ZoomOut(zoomTime);
		}
		else if (PrefsWriter.GetValueCSPM<int>(Prefs.MUFFIN_COUNT, 0) < muffinsRequiredToUnlock)
		{
			if (GConst.DemoModeCharacters)
				GamePlayController.Instance.pauseMenuController.ShowBuyMoreCharactersPopUp(true);
		}
		else
		{
			if (theMenuThatIsZooming)
				theMenuThatIsZooming.QuickZoomOut();
			theMenuThatIsZooming = this;
			gameObject.ScaleTo(normalScale * zoomScale, zoomTime, 0f, EaseType.easeOutExpo, "CardZoom");
			ZoomedIn.SetActive(true);
			ShowLevel();
		}
	}

	void OnLevelUpClicked(object sender, EventArgs ea)
	{
		PrefsKeeper prefs = GamePlayController.Instance.PrefKeeper;
		if (Level >= maxLevel || prefs.LevelUpPoints < levelUpCost)
			return;
		prefs.LevelUpPoints -= levelUpCost;
		prefs.SetValueCS(Prefs.LEVELUP_POINTS, prefs.LevelUpPoints);
		prefs.SetValueCSPM(playerType.ToString(), Level + 1);
		GamePlayController.Instance.pauseMenuController.RefreshPointsText();
		ShowLevel();
	}

	void ShowLevel()
	{
		textLevelZoomedIn.SetText(Level >= maxLevel ? Language.Instance.GetText("MAX") + " " + Language.Instance.GetText("LEVEL") : string.Format(Language.Instance.GetText("LEVEL_CHARACTER"), Level));
	}

	public void QuickZoomOut()
	{
		ZoomOut(0f);
	}

	void ZoomOut(float time)
	{
		theMenuThatIsZooming = null;
		iTween.StopByName(gameObject, "CardZoom");
		ZoomedIn.SetActive(false);
		if (time > 0f)
			gameObject.ScaleTo(normalScale, time, 0f, EaseType.easeOutExpo, "CardZoom");
		else
			transform.localScale = normalScale;
	}
}
