/*
 * Checks HUD helpers: currency symbol codes, star rows and blinking button hints, each through a
 * static call or one component made for the test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class HudTests : World
	{
		[Fact]
		public void CurrencyTableTurnsAOneCharacterSymbolIntoItsCode()
		{
			// A lone pound or euro sign becomes its code, a dollar sign stays as it is, and a
			// two-character string comes back unchanged.
			Assert.Equal("GBP", CurrencyTable.GetSymbolStringforCurrency("\u00a3"));
			Assert.Equal("EUR", CurrencyTable.GetSymbolStringforCurrency("\u20ac"));
			Assert.Equal("$", CurrencyTable.GetSymbolStringforCurrency("$"));
			Assert.Equal("\u00a3\u00a3", CurrencyTable.GetSymbolStringforCurrency("\u00a3\u00a3"));
		}

		[Fact]
		public void LevelStarsFillsAsManyStarsAsTheCount()
		{
			LevelStars stars = Make<LevelStars>("Stars", new Dictionary<string, int> { { "stars", 5 } });
			// A count of 3 fills the first three of the five stars and leaves two empty.
			stars.SetStarsCount(3);
			Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(stars.stars, s => s.material == stars.starFullMaterial));
			stars.SetStarsCount(7);
			Assert.Same(stars.starEmptyMaterial, stars.stars[4].material);
		}

		[Fact]
		public void ButtonHintsBlinkAndTheObjectGoesOnceAllThreeAreHidden()
		{
			PSButtonsGUI hints = Make<PSButtonsGUI>("PSButtonsGUI");
			GameObject movePad = new GameObject("MovePad"), actionPad = new GameObject("ActionPad");
			// The hints are moved under two pads. Hiding jump and shoot switches off the action
			// pad, and hiding move switches off the move pad. One frame later the hints component
			// is destroyed, which Unity's null comparison shows.
			hints.buttonRight.transform.parent = movePad.transform;
			hints.buttonX.transform.parent = actionPad.transform;
			hints.buttonSquare.transform.parent = actionPad.transform;
			hints.ShowButtonsGUI(true, true, true);
			Assert.True(hints.buttonX.activeSelf);
			// At 0.42 s the X hint has blinked to its off image, and by 0.82 s it is back on.
			Seconds(0.42f);
			Assert.False(hints.buttonX.activeSelf);
			Assert.True(hints.buttonXOff.activeSelf);
			Seconds(0.4f);
			Assert.True(hints.buttonX.activeSelf);

			hints.HideJump();
			hints.HideShoot();
			Assert.False(actionPad.activeSelf);
			hints.HideMove();
			Assert.False(movePad.activeSelf);
			Engine.RunFrames(1);
			Assert.True(hints == null);
			NoErrors();
		}
	}
}
