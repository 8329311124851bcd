using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendsHighscores : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public void ShowScores(Dictionary<string, int> friendScores) { SKELETON(); }
}
