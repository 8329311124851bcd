using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's texts in every language it has, kept across scenes. Each language's table is a
/// text file in Resources/Languages named after the language, one "KEY&lt;tab&gt;text" a line
/// ("\n" in a text is a line break). A key that a language leaves out falls back to the first
/// language; a key with no text at all is shown as given. TextMeshes registered in
/// allTextMeshesInThaHouse are named after their key and change with the language.
/// </summary>
public class Language : MonoBehaviour
{
	public static Language Instance { get; private set; }

	public SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.German };
	public Dictionary<string, string[]> textTable;
	public List<TextMesh> allTextMeshesInThaHouse = new List<TextMesh>();

	/// <summary>
	/// Raised after a language switch, with the previous language as sender.
	/// </summary>
	public event EventHandler onFinishedUpdatingTexts;

	public SystemLanguage CurrentLanguage { get; private set; }

	void Awake()
	{
		if (Instance && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		textTable = new Dictionary<string, string[]>();
		for (int i = 0; i < languages.Length; i++)
		{
			TextAsset table = (TextAsset)Resources.Load("Languages/" + languages[i], typeof(TextAsset));
			foreach (string line in table.text.Split('\n'))
			{
				string[] pair = line.TrimEnd('\r').Split('\t');
				if (pair.Length < 2)
					continue;
				if (!textTable.ContainsKey(pair[0]))
					textTable[pair[0]] = new string[languages.Length];
				textTable[pair[0]][i] = pair[1].Replace("\\n", "\n");
			}
		}
		CurrentLanguage = GetIndex(Application.systemLanguage) < 0 ? languages[0] : Application.systemLanguage;
	}

	public int GetIndex(SystemLanguage language)
	{
		return Array.IndexOf(languages, language);
	}

	string Text(string key, int languageIndex)
	{
		string[] texts;
		if (key == null || !textTable.TryGetValue(key, out texts))
			return key;
		return languageIndex >= 0 && texts[languageIndex] != null ? texts[languageIndex] : texts[0] ?? key;
	}

	public string GetText(string key)
	{
		return Text(key, GetIndex(CurrentLanguage));
	}

	/// <summary>
	/// Gives a TextMesh named after a key that key's text in the language of that index.
	/// </summary>
	public void UpdateTextMesh(TextMesh textMesh, int languageIndex, bool force)
	{
		string key = textMesh.CleanName();
		if (textTable.ContainsKey(key))
			textMesh.text = Text(key, languageIndex);
	}

	public void LoadLanguage(SystemLanguage language)
	{
		SystemLanguage previous = CurrentLanguage;
		CurrentLanguage = language;
		int index = GetIndex(language);
		allTextMeshesInThaHouse.RemoveAll(textMesh => textMesh == null);
		foreach (TextMesh textMesh in allTextMeshesInThaHouse)
			UpdateTextMesh(textMesh, index, true);
		if (onFinishedUpdatingTexts != null)
			onFinishedUpdatingTexts(previous, EventArgs.Empty);
	}

	/// <summary>
	/// "Scene 3": the word for a scene, then the level's name.
	/// </summary>
	public static string LevelNumberLanguageOrder(string levelName, string separator, string sceneWord)
	{
		return sceneWord + separator + levelName;
	}
}
