/*
 * Checks shared services: character thumbnails that follow the unlock prefs, language switching of
 * registered text meshes, text lookup, remote level statuses and IP validation. The thumbnail test
 * builds a thumb, changes the slot and player-mode prefs, then toggles the thumb so it reads them
 * again. The other tests drive Language through a component made for the test, and call the prefs
 * helpers statically.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class FoundationTests : World
	{
		static CharacterThumb Thumb(PlayerType.CharacterType type)
		{
			CharacterThumb thumb = null;
			SceneBuilder.Build(() =>
			{
				GameObject go = SceneBuilder.Root("Thumb", typeof(CharacterThumb));
				thumb = go.GetComponent<CharacterThumb>();
				thumb.characterType = type;
				// The thumb gets one renderer child for the coloured image and one for the sketch;
				// ShowsColoured compares their enabled flags.
				thumb.thumbColored = SceneBuilder.Child(go, "thumbColored", typeof(MeshRenderer));
				thumb.thumbSketch = SceneBuilder.Child(go, "thumbSketch", typeof(MeshRenderer));
			});
			return thumb;
		}

		static bool ShowsColoured(CharacterThumb thumb)
		{
			// Switching the object off and on makes the thumb settle again under the slot and mode
			// set now, so each call reflects the prefs changed just before it.
			thumb.gameObject.SetActive(false);
			thumb.gameObject.SetActive(true);
			return thumb.thumbColored.renderer.enabled && !thumb.thumbSketch.renderer.enabled;
		}

		[Fact]
		public void ACharacterUnlockBelongsToItsSlotAndPlayerMode()
		{
			// The unlock is stored for slot 1 and mode 2 only. The checks below show the coloured
			// thumb for that pair, and the sketch once the mode becomes 1 or the slot becomes 0.
			PrefsWriter.SetValueCSPM("CharacterUnlocked" + PlayerType.CharacterType.Mage, true, 1, 2);
			PrefsWriter.SetValue(Prefs.CHARACTER_SLOT, 1);
			PrefsWriter.SetValueCS(Prefs.PLAYER_MODE, 2);
			CharacterThumb thumb = Thumb(PlayerType.CharacterType.Mage);
			Assert.True(ShowsColoured(thumb));
			Assert.Equal("Mage", thumb.thumbColored.renderer.material.GetTexture("_MainTex").name);
			PrefsWriter.SetValueCS(Prefs.PLAYER_MODE, 1);
			Assert.False(ShowsColoured(thumb));
			PrefsWriter.SetValue(Prefs.CHARACTER_SLOT, 0);
			PrefsWriter.SetValueCS(Prefs.PLAYER_MODE, 2);
			Assert.False(ShowsColoured(thumb));
			Assert.Equal("Mage_Sketch", thumb.thumbSketch.renderer.material.GetTexture("_MainTex").name);
			NoErrors();
		}

		[Fact]
		public void ALanguageSwitchRetextsTheRegisteredTextMeshes()
		{
			Language language = Make<Language>("Language");
			GameObject menu = new GameObject("Menu");
			TextMesh sound = SceneBuilder.Child(menu, "SOUND", typeof(TextMesh)).GetComponent<TextMesh>();
			TextMesh title = SceneBuilder.Child(menu, "Title", typeof(TextMesh)).GetComponent<TextMesh>();
			title.text = "Title";
			object previous = null;
			// The handler keeps the event's sender; the assert after the switch shows that the
			// sender is the language in use before the switch, English.
			language.onFinishedUpdatingTexts += (sender, e) => previous = sender;

			// Registering the menu's texts retexts them at once: the SOUND mesh reads Sound before
			// any switch. Title, which has its own text, keeps it through the German switch.
			menu.AddNewTextMeshesToLanguageUpdates();
			Assert.Equal("Sound", sound.text);
			// A text that is a root object of its own.
			TextMesh music = new GameObject("MUSIC").AddComponent<TextMesh>();
			music.gameObject.AddNewTextMeshesToLanguageUpdates();
			language.LoadLanguage(SystemLanguage.German);
			Assert.Equal("Ton", sound.text);
			Assert.Equal("Musik", music.text);
			Assert.Equal(SystemLanguage.English, previous);
			Assert.Equal("Title", title.text);
			Assert.Equal("Kills", language.GetText("KILLS"));
			NoErrors();
		}

		[Fact]
		public void TextThatIsNoKeyIsShownAsGiven()
		{
			Make<Language>("Language");
			TextMesh label = new GameObject("Label").AddComponent<TextMesh>();
			label.SetText("Unlock with 10 at level 3");
			Assert.Equal("Unlock with 10 at level 3", label.text);
			// With the flag true the string is looked up as a key; without it, a string that is no
			// key comes back unchanged.
			label.SetText("WAITING_FOR_CLIENT", true);
			Assert.Equal("Waiting for a client...", label.text);
		}

		[Fact]
		public void RemoteLevelStatusesKeepOnlyTheGameLevels()
		{
			// Level 8's status is kept and reads back as 1, while level 9's is dropped and reads
			// as -1.
			RemotePrefs.UpdateLevelStatus("LevelUnlocked8", 1);
			RemotePrefs.UpdateLevelStatus("LevelUnlocked9", 1);
			Assert.Equal(1, RemotePrefs.GetLevelStatus("LevelUnlocked8"));
			Assert.Equal(-1, RemotePrefs.GetLevelStatus("LevelUnlocked9"));
			// Level 8 is set back to 0 so the status written here does not stay behind for other
			// tests.
			RemotePrefs.UpdateLevelStatus("LevelUnlocked8", 0);
		}

		[Fact]
		public void AnIPIsFourNumbersUpTo255()
		{
			Assert.True(PrefsWriter.IsValidIP("127.0.0.1"));
			// 256 is past the 255 limit, three numbers are too few, and words are not numbers.
			Assert.False(PrefsWriter.IsValidIP("127.0.0.256"));
			Assert.False(PrefsWriter.IsValidIP("127.0.1"));
			Assert.False(PrefsWriter.IsValidIP("my.host.name.here"));
		}
	}
}
