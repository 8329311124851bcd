using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SinglePlayer : GamePlayHandler
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public bool AnimateLevelSelectButton;
	public bool TutorialMode { get; set; }
	protected bool inSlowDownByPerk;
	protected void AchievementsCheck() { SKELETON(); }
	public void CheckAndShowTutorialMessage(int index) { SKELETON(); }
	public void OnVisitLevelForestClicked(object sender, EventArgs ea) { SKELETON(); }
	public void ShowRateTheGamePopup() { SKELETON(); }
}
