using UnityEngine;

/// <summary>
/// Language choice button; defaults to English until set in the inspector.
/// </summary>
public class LanguageButton : Button
{
	//A language button needs a language to go with it.
	public SystemLanguage language = SystemLanguage.English;
}
