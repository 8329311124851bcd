// Stand-in for China Mobile's billing SDK wrapper (CmBillingAndroid, over GamePayUnity): unpaid.
// The billing view ends without payment, so no product is activated; only a test may set
// PaidForTests, which makes the billing view activate its product.
using System.Collections.Generic;
using UnityEngine;

public class CmBillingAndroid
{
	// Set by tests only: the billing view then activates its product.
	public static bool PaidForTests;
	static readonly CmBillingAndroid instance = new CmBillingAndroid();
	static readonly List<string> activated = new List<string>();

	static CmBillingAndroid()
	{
		Engine.ResetHooks += () =>
		{
			PaidForTests = false;
			activated.Clear();
		};
	}

	public static CmBillingAndroid Instance
	{
		get { return instance; }
	}

	public void InitializeApp(string gameName, string companyName, string serviceTel)
	{
		Debug.Log("China Mobile billing: init " + gameName);
	}

	// The SDK's own sound setting; on unless the player turned it off there.
	public bool IsMusicEnabled()
	{
		return true;
	}

	public bool GetActivateFlag(string productId)
	{
		return activated.Contains(productId);
	}

	public void RunBillingView(bool useSms, bool isRepeated, string billingIndex)
	{
		Debug.Log("China Mobile billing: billing view for " + billingIndex + (PaidForTests ? ", paid" : ", not paid"));
		if (PaidForTests && !activated.Contains(billingIndex))
			activated.Add(billingIndex);
	}

	// The SDK's exit dialog; the player confirms, and the game quits.
	public void ExitWithUI()
	{
		Debug.Log("China Mobile billing: exit dialog");
		Application.Quit();
	}

	public void MoreGames()
	{
		Debug.Log("China Mobile billing: more games");
	}
}
