using UnityEngine;
using System.Collections;

/// <summary>
/// Text shown on a TextMesh: a key of the language table is shown translated, any other text as
/// it is given.
/// </summary>
public static class TextMeshExtensions
{
	public static void SetText(this TextMesh textMesh, string text, bool forceNoUnicodeBypass = false)
	{
		textMesh.text = Language.Instance.GetText(text);
	}

	/// <summary>
	/// Shows the message on the TextMesh for duration seconds, then hides it unless another text
	/// has replaced it meanwhile. The host runs the wait.
	/// </summary>
	public static void DisplayTextMessage(this TextMesh textMesh, MonoBehaviour host, float duration, string message)
	{
		host.StartCoroutine(ShowFor(textMesh, duration, message));
	}

	static IEnumerator ShowFor(TextMesh textMesh, float duration, string message)
	{
		textMesh.gameObject.SetActive(true);
		textMesh.SetText(message);
		string shown = textMesh.text;
		yield return new WaitForSeconds(duration);
		if (textMesh.text == shown)
			textMesh.gameObject.SetActive(false);
	}

	/// <summary>
	/// The object's name without the "(Clone)" that Instantiate adds: the key of its text.
	/// </summary>
	public static string CleanName(this TextMesh textMesh)
	{
		return textMesh.name.Replace("(Clone)", string.Empty).Trim();
	}
}
