using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The friends' high scores on the level being loaded, best first: a line each in names and
/// scores, at most maxShown.
/// </summary>
public class FriendsHighscores : MonoBehaviour
{
	public TextMesh names;
	public TextMesh scores;
	public int maxShown = 5;

	public void ShowScores(Dictionary<string, int> friendScores)
	{
		List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>(friendScores);
		list.Sort((a, b) => b.Value.CompareTo(a.Value));
		string nameLines = string.Empty, scoreLines = string.Empty;
		for (int i = 0; i < list.Count && i < maxShown; i++)
		{
			nameLines += list[i].Key + "\n";
			scoreLines += list[i].Value + "\n";
		}
		names.text = nameLines.TrimEnd('\n');
		scores.text = scoreLines.TrimEnd('\n');
	}
}
