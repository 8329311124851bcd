/*
 * Runs in-app purchases for the main menu across several stores: the China Mobile billing view,
 * the Ouya SDK, Amazon IAP and GoogleIAB, with the `GConst` flags choosing the store. There are
 * two flows. One unlocks all levels through a lazily built popup. The other sells consumable point
 * packs, shown as a price menu and credited to the points balance stored under "L.U.P.". A
 * purchase request shows the status message and starts the `PurchaseWaitingTimer` coroutine by
 * name. Later store callbacks stop that coroutine by the same name, set flags or credit points,
 * and re-show `buttonPurchaseFinish`. Points also unlock single levels through a confirm popup;
 * `selectedLevel` carries the chosen level from the button press to the accept handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class MainMenuView : MonoBehaviour, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener
{
	
	/// <summary>
	/// Shows or hides the unlock-all-levels offer. With `value` false it only deactivates an
	/// existing popup.
	/// </summary>
	void ShowBuyMoreLevelsMessage(bool value)
	{
		if (value)
		{
			if (GConst.ChinaMobile) 
			{
				// China Mobile shows no popup: it opens the billing view and leaves level select
				// straight away.
				CmBillingAndroid.Instance.RunBillingView(true, false, "com.zenvavo.muffinknightfree.alllevels");
                OnButtonBackLevelSelectClicked(this, EventArgs.Empty);
			}
			else
			{
				// The popup is built once and then reused through `SetActive`. The handlers and
				// exclude-list entries below are therefore added only on first creation, never
				// once per showing.
				if (popupBuyAllLevels)
				{
					popupBuyAllLevels.gameObject.SetActive(true);
				}
				else
				{
					if(GConst.OuyaBuild)
					{
						popupBuyAllLevels = (PopUpScreenshotsLevels)Instantiate(popupBuyAllLevelsOuyaPrefab);
						// The Ouya price is in cents, so 299 becomes 2.99 after the division by
						// 100f.
						if (moreLevelsOuyaProduct != null)
							popupBuyAllLevels.buttonUnlockAllLevels.buttonText.SetText(Language.Instance.GetText("UNLOCK") + "\n" + "$" + moreLevelsOuyaProduct.priceInCents/100f);		
					}
					else if (GConst.UseAmazonIAP)
					{
						popupBuyAllLevels = (PopUpScreenshotsLevels)Instantiate(popupBuyAllLevelsAmazonPrefab);
					}
					else
					{
						popupBuyAllLevels = (PopUpScreenshotsLevels)Instantiate(popupBuyAllLevelsPrefab);	
					}
					
					popupBuyAllLevels.gameObject.AddNewTextMeshesToLanguageUpdates();
					popupBuyAllLevels.buttonDismissPopup.clicked += OnButtonDismissPopupClicked;
					// On Amazon the full-version button only dismisses the popup; elsewhere it
					// opens the store page.
					if(GConst.UseAmazonIAP) 
					{
						popupBuyAllLevels.buttonGetFullVersion.clicked += OnButtonDismissPopupClicked;
					}
					else
					{
						popupBuyAllLevels.buttonGetFullVersion.clicked += OnButtonGetFullVersionClicked;
					}
					
					if(popupBuyAllLevels.buttonUnlockAllLevels)
					{
						popupBuyAllLevels.buttonUnlockAllLevels.clicked += OnButtonUnlockAllLevelsClicked;
					}
					
					// The popup's buttons are added to the `excludeButtons` lists of the
					// level-select buttons. The optional buttons are checked first so that no
					// missing reference is added.
					buttonBackLevelSelect.excludeButtons.Add(popupBuyAllLevels.buttonDismissPopup);
					buttonPlayLevelSelect.excludeButtons.Add(popupBuyAllLevels.buttonDismissPopup);
					if (buttonGCFindMatch)
					{
						buttonGCFindMatch.excludeButtons.Add(popupBuyAllLevels.buttonDismissPopup);
		
						if (popupBuyAllLevels.buttonGetFullVersion)
						{
							buttonGCFindMatch.excludeButtons.Add(popupBuyAllLevels.buttonGetFullVersion);
						}
						buttonGCFindMatch.excludeButtons.Add(popupBuyAllLevels.buttonUnlockAllLevels);					
					}
					
					if (popupBuyAllLevels.buttonGetFullVersion)
					{
						buttonBackLevelSelect.excludeButtons.Add(popupBuyAllLevels.buttonGetFullVersion);
						buttonPlayLevelSelect.excludeButtons.Add(popupBuyAllLevels.buttonGetFullVersion);
					}
					
					if (popupBuyAllLevels.buttonUnlockAllLevels)
					{
						buttonBackLevelSelect.excludeButtons.Add(popupBuyAllLevels.buttonUnlockAllLevels);
						buttonPlayLevelSelect.excludeButtons.Add(popupBuyAllLevels.buttonUnlockAllLevels);
					}
					
					if (popupBuyAllLevels.buttonGetFullVersion && popupBuyAllLevels.buttonUnlockAllLevels) {
						GConst.PrepForKorean (popupBuyAllLevels.buttonGetFullVersion.transform.parent, popupBuyAllLevels.buttonUnlockAllLevels.transform.parent.gameObject, -1.02389717f);
					} 
				}
				// The back buttons stay disabled while the popup is up. Every popup handler turns
				// them back on before hiding it.
				buttonBackLevelSelect.enabled = false;
				buttonBackLevelSelectGC.enabled = false;	
				buttonBackLevelSelectWL.enabled = false;
				
				if (popupBuyAllLevels.buttonUnlockAllLevels)
				{
					// The label takes `textUnlockAllLevelsPrice`, which
					// `PopulateDemoPopUpPricesOuya` fills in when the Ouya product list arrives.
					popupBuyAllLevels.buyLevelsText.SetText(textUnlockAllLevelsPrice);
				}
			}
		}
		else
		{
			if (popupBuyAllLevels)
			popupBuyAllLevels.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Finds the all-levels product in an Ouya product list and builds the localized price label
	/// from it, for example 199 cents giving "1.99 USD". The text is stored so that a popup created
	/// later can use it, and is also applied now if the popup exists.
	/// </summary>
	void PopulateDemoPopUpPricesOuya(List<OuyaSDK.Product> productList)
	{
		foreach(OuyaSDK.Product product in productList) {
			if (product.identifier == "com.zenvavo.muffinknightfree.alllevels") {
				textUnlockAllLevelsPrice = Language.Instance.GetText("UNLOCK") + "\n" + product.priceInCents/100f + " USD";
				if (popupBuyAllLevels)
				{
					popupBuyAllLevels.buyLevelsText.SetText(textUnlockAllLevelsPrice);
				}
			}		
		}
	}
	
	
	
	
	/// <summary>
	/// Refreshes the points display and, when showing, labels the five pack buttons with their
	/// fixed point counts. The list and listing parameters are not read here.
	/// </summary>
	public void ShowBuyPointsMenu(bool b, List<StoreKitProduct> l = null, AMG.MetroStore.AMGListingInformation li = null)
	{
		
		TweenKnights();
		if (buyPointsMenuCurrentPoints)
		{
			buyPointsMenuCurrentPoints.SetText(Language.Instance.GetText("POINTS") + "\n" + PrefsWriter.GetValueCS<int>("L.U.P.", 0));
		}
		
		if (b)
		{
			buttonBuyPoints5.buttonText.SetText(Language.Instance.GetText("BUY") + " 5" + "\n" + Language.Instance.GetText("POINTS"));
			buttonBuyPoints15.buttonText.SetText(Language.Instance.GetText("BUY") + " 15" + "\n" + Language.Instance.GetText("POINTS"));
			buttonBuyPoints25.buttonText.SetText(Language.Instance.GetText("BUY") + " 25" + "\n" + Language.Instance.GetText("POINTS"));
			buttonBuyPoints50.buttonText.SetText(Language.Instance.GetText("BUY") + " 50" + "\n" + Language.Instance.GetText("POINTS"));
			buttonBuyPoints100.buttonText.SetText(Language.Instance.GetText("BUY") + " 100" + "\n" + Language.Instance.GetText("POINTS"));
		}
		
		groupBuyPointsMenu.SetActive(b);
	}
	
	/// <summary>
	/// Ouya version of the points menu. Labels come from the store's product list rather than fixed
	/// counts.
	/// </summary>
	public void ShowBuyPointsMenuOuya(bool b, List<OuyaSDK.Product> l = null)
	{
		
		TweenKnights();
		if (buyPointsMenuCurrentPoints)
		{
			buyPointsMenuCurrentPoints.SetText(Language.Instance.GetText("POINTS") + "\n" + PrefsWriter.GetValueCS<int>("L.U.P.", 0));
		}
		
		if(l != null)
		{
			// Sorts ascending by price, with prices compared as doubles, so the buttons are
			// visited from cheapest to dearest.
			l.Sort((OuyaSDK.Product p1, OuyaSDK.Product p2)=>{  
					double i  = Convert.ToDouble(p1.priceInCents);
					double j  = Convert.ToDouble(p2.priceInCents);
					return i.CompareTo(j);   
                });
			
			// set button info
			for(int i=0; i < l.Count; i|=0)
			{
				// Label is "BUY", the product name, then the dollar price, for example 99 cents
				// giving "$0.99". Products with an identifier that matches no button leave every
				// label as it was.
				string s = Language.Instance.GetText("BUY") + " " +  l[i].name + "\n" + '$' + l[i].getPriceInCents()/100f+"";
				if(l[i].identifier == "com.zenvavo.muffinknightfree.5points")
				{
					
					buttonBuyPoints5.buttonText.SetText(s);
				}
				else if(l[i].identifier == "com.zenvavo.muffinknightfree.15points")
				{
					buttonBuyPoints15.buttonText.SetText(s);
				}
				else if(l[i].identifier == "com.zenvavo.muffinknightfree.25points")
				{
					buttonBuyPoints25.buttonText.SetText(s);
				}
				else if(l[i].identifier == "com.zenvavo.muffinknightfree.50points")
				{
					buttonBuyPoints50.buttonText.SetText(s);
				}
				else if(l[i].identifier == "com.zenvavo.muffinknightfree.100points")
				{
					buttonBuyPoints100.buttonText.SetText(s);
				}
				i++;
			}
		}
		
		groupBuyPointsMenu.SetActive(b);
	}
	
	/// <summary>
	/// Formats a price for display. With "$" the symbol goes in front ("0.99", "$" gives "$0.99").
	/// Any other currency code gets the symbol from `CurrencyTable` after a space.
	/// </summary>
	string GetPriceAndCurrency(string price, string currencyString)
	{
		if (currencyString.Equals("$"))
		{
			return currencyString + price;	
		}
		
		return price + " " + CurrencyTable.GetSymbolStringforCurrency(currencyString);
	}
	
	/// <summary>
	/// Re-enables the back buttons, opens the Android market page for the full game and hides the
	/// popup.
	/// </summary>
	void OnButtonGetFullVersionClicked(object sender, System.EventArgs eventArgs)
	{	
		buttonBackLevelSelect.enabled = true;
		buttonBackLevelSelectGC.enabled = true;
		buttonBackLevelSelectWL.enabled = true;
		
		Application.OpenURL("market://details?id=com.zenvavo.muffinknight");
		ShowBuyMoreLevelsMessage(false);
	}
	
	/// <summary>
	/// Starts the all-levels purchase on the first store whose flag is set, in this order: China
	/// Mobile, Ouya, Amazon, then GoogleIAB. The result comes back through the store callbacks
	/// further down, not as a return value.
	/// </summary>
	void OnButtonUnlockAllLevelsClicked(object sender, System.EventArgs eventArgs)
	{
		buttonBackLevelSelect.enabled = true;
		buttonBackLevelSelectGC.enabled = true;
		buttonBackLevelSelectWL.enabled = true;
		
		if (GConst.ChinaMobile)
		{
			CmBillingAndroid.Instance.RunBillingView(true, false, "com.zenvavo.muffinknightfree.alllevels");	
		}
		else if (GConst.OuyaBuild)
		{
			OuyaSDK.requestPurchase (new OuyaSDK.Purchasable ("com.zenvavo.muffinknightfree.alllevels"));
		}
		else if (GConst.UseAmazonIAP)
		{
			AmazonIAP.initiatePurchaseRequest("com.zenvavo.muffinknightfree.alllevels");
		}
		else
		{
			DebugMuffin.LogBari("buying other levels");
			GoogleIAB.purchaseProduct("com.zenvavo.muffinknightfree.alllevels");
		}
		
		// Before the wait screen, LAN broadcasting stops, any multiplayer session is dropped and
		// both level-select menus close, so only the status message is left.
		if (lanBroadcastService)
			lanBroadcastService.StopBroadCasting();   

		MultiplayerDisconnect();
		ShowLevelSelectMenu(false);
		ShowLevelSelectMenuWL(false, false);
		ShowWaitingForTransaction(true);
		ShowBuyMoreLevelsMessage(false);
	}
	
	/// <summary>
	/// Closing the popup must re-enable the three back buttons that
	/// `ShowBuyMoreLevelsMessage(true)` disabled.
	/// </summary>
	void OnButtonDismissPopupClicked(object sender, System.EventArgs eventArgs)
	{
		buttonBackLevelSelect.enabled = true;
		buttonBackLevelSelectGC.enabled = true;
		buttonBackLevelSelectWL.enabled = true;
		
		ShowBuyMoreLevelsMessage(false);
	}
	
	
	/// <summary>
	/// Shows or hides the purchase status panel. With `value` true it checks the stores in the
	/// order Ouya, Amazon, then Google. An available store gets the 30-second wait timer and a
	/// hidden finish button; otherwise the "not allowed" text is shown.
	/// </summary>
	public void ShowWaitingForTransaction(bool value)
	{
		ActivateStatusMessage(value);
		
		if (value)
		{
			if(GConst.OuyaBuild)
			{
				if(OuyaSDK.isIAPInitComplete())
				{
					// The coroutine is started by name so that the failure and cancel handlers can
					// stop it with `StopCoroutine("PurchaseWaitingTimer")`.
					StartCoroutine("PurchaseWaitingTimer", 30.0f);
					buttonPurchaseFinish.gameObject.SetActive(false);
					purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
					return;
				}
				else
				{
					purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
				}
			}
			else if (GConst.UseAmazonIAP)
			{
				if(AmazonIAPManager.IAPAvailable)
				{
					StartCoroutine("PurchaseWaitingTimer", 30.0f);
					buttonPurchaseFinish.gameObject.SetActive(false);
					purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
					return;
				}
				else
				{
					purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
				}
			}
			else if(google_billing_supported)
			{
				StartCoroutine("PurchaseWaitingTimer", 30.0f);
				buttonPurchaseFinish.gameObject.SetActive(false);
				purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
			}
			else
			{
				purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
			}			
		}
	}
	
	/// <summary>
	/// Counts down once per frame. The remaining seconds are added to the text only in the second
	/// half of the wait. With timeout 30, nothing changes until the timer falls below 15; at 14.2
	/// seconds left, `CeilToInt` shows 15. At zero it shows the timeout text and the finish button
	/// so the user can leave.
	/// </summary>
	IEnumerator PurchaseWaitingTimer(float timeout)
	{
		float timer = timeout;
		
		while (timer > 0.0f)
		{
			timer -= Time.deltaTime;
			
			if (timer < timeout/2.0f)
			{
				purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH") + Mathf.CeilToInt(timer));		
			}
			
			yield return null;
		}
		
		purchaseStatusMessage.SetText(Language.Instance.GetText("PURCHASE_TAKING_TO_LONG"));
		buttonPurchaseFinish.gameObject.SetActive(true);		
	}
	
	/// <summary>
	/// Same countdown with no visible numbers. It is used while the Ouya product list loads, and on
	/// expiry it reports that the server could not be reached.
	/// </summary>
	IEnumerator ConnectingToServerWaitingTimer(float timeout)
	{
		float timer = timeout;
		
		while (timer > 0.0f)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		
		purchaseStatusMessage.SetText(Language.Instance.GetText("CANNOT_CONNECT_TO_SERVER"));
		buttonPurchaseFinish.gameObject.SetActive(true);		
	}
	
	/// <summary>
	/// Each pack button passes its own product identifier to `PurchaseProduct`; points are credited
	/// only when the store confirms.
	/// </summary>
	void OnButtonBuyPoints5Pressed(object sender, System.EventArgs ea)
	{
		PurchaseProduct("com.zenvavo.muffinknightfree.5points");
	}
	
	void OnButtonBuyPoints15Pressed(object sender, System.EventArgs ea)
	{
		PurchaseProduct("com.zenvavo.muffinknightfree.15points");
	}
	
	void OnButtonBuyPoints25Pressed(object sender, System.EventArgs ea)
	{
		PurchaseProduct("com.zenvavo.muffinknightfree.25points");
	}
	
	void OnButtonBuyPoints50Pressed(object sender, System.EventArgs ea)
	{
		PurchaseProduct("com.zenvavo.muffinknightfree.50points");
	}
	
	void OnButtonBuyPoints100Pressed(object sender, System.EventArgs ea)
	{
		PurchaseProduct("com.zenvavo.muffinknightfree.100points");	
	}
	
	/// <summary>
	/// `GetComponentsInChildren` with `includeInactive` true also returns the parent itself. The
	/// status message's parent and every descendant are therefore switched together, including
	/// objects that are currently inactive.
	/// </summary>
	void ActivateStatusMessage(bool value)
	{
		Transform[] t = purchaseStatusMessage.transform.parent.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in t)
		{
			child.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Requests a point pack from the active store, checked in the order Amazon, China Mobile,
	/// Ouya, then Google. Success hides the pack menu, shows the wait text and starts the 30-second
	/// timer. Failure shows the finish button at once with the "not allowed" text.
	/// </summary>
	void PurchaseProduct(string productId)
	{
		ActivateStatusMessage(true);
		if (GConst.UseAmazonIAP)
		{
			if(AmazonIAPManager.IAPAvailable)
			{
				AmazonIAP.initiatePurchaseRequest(productId);
				ShowBuyPointsMenu(false);
				
				buttonPurchaseFinish.gameObject.SetActive(false);
				purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
				
				StartCoroutine("PurchaseWaitingTimer", 30.0f);
			}
			else
			{
				ShowBuyPointsMenu(false);
				buttonPurchaseFinish.gameObject.SetActive(true);
				purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
			}
		}
		else if (GConst.ChinaMobile)
		{
			
		}
		else if (GConst.OuyaBuild)
		{
			if(OuyaSDK.isIAPInitComplete() )
			{	
				OuyaSDK.requestPurchase (productId);
				ShowBuyPointsMenuOuya(false);
				StartCoroutine("PurchaseWaitingTimer", 30.0f);
				buttonPurchaseFinish.gameObject.SetActive(false);
				purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));
			}
			else
			{
				ShowBuyPointsMenu(false);
				buttonPurchaseFinish.gameObject.SetActive(true);
				purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
			}
			
		}
		else
		{
			if (google_billing_supported) {
				GoogleIAB.purchaseProduct (productId);
				ShowBuyPointsMenu(false);
				
				buttonPurchaseFinish.gameObject.SetActive(false);
				purchaseStatusMessage.SetText(Language.Instance.GetText("WAIT_FOR_TRANSACTION_TO_FINISH"));	
				
				StartCoroutine("PurchaseWaitingTimer", 30.0f);
			} else {
				ShowBuyPointsMenu(false);
				buttonPurchaseFinish.gameObject.SetActive(true);
				purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
			}
		}
	}
	
	/// <summary>
	/// In demo mode, list index 4 and above (the fifth level onward) leads to the buy-all-levels
	/// offer. Other levels open a confirm popup that either spends points or, when points are
	/// short, offers to buy more.
	/// </summary>
	void OnButtonForceUnlockPressed(object sender, EventArgs ea)
	{
		if (GConst.DemoModeLevels && levelSelectScrollList.SelectedItem.Index >= 4)
		{
			ShowBuyMoreLevelsMessage(true);
		}
		else
		{
			int availablePoints = PrefsWriter.GetValueCS<int>("L.U.P.", 0);
			// `selectedLevel` is stored here because `OnAcceptUnlockLevel` reads it later, after
			// the user confirms.
			selectedLevel = levelSelectScrollList.SelectedItem.Index;
			int requiredPoints = GetPointsForLevel(selectedLevel);
			string levelName = Language.Instance.GetText("LEVEL") + " " + Language.Instance.GetText("LEVEL_NAME_" + selectedLevel);
			
			if (requiredPoints > availablePoints)
			{
				// The shortfall is inserted into the text, so needing 10 points with 3 available
				// gives 7.
				ShowConfirmStatusMessage(Language.Instance.GetText("BUY_SOME_POINTS"),
				                         string.Format(Language.Instance.GetText("YOU_HAVE_INSUFICIENT_POINTS_TO_UNLOCK"),
				              levelName , requiredPoints - availablePoints),
				                         OnAcceptBuyMorePoints,
				                         OnDeclineUnlockLevelorBuyPoints);
				
			}
			else
			{
				ShowConfirmStatusMessage(Language.Instance.GetText("UNLOCK_AWESOME_LEVEL"),
				                         string.Format(Language.Instance.GetText("YOU_ARE_ABOUT_TO_UNLOCK"),
				              availablePoints, levelName, requiredPoints),
				                         OnAcceptUnlockLevel,
				                         OnDeclineUnlockLevelorBuyPoints );
				                       
			}
			
		}
	}
	
	/// <summary>
	/// Reached only from the popup branch where the balance covered the cost, so the subtraction is
	/// not checked again. With 12 points and a cost of 10, the stored balance becomes 2. Afterwards
	/// the slider is re-enabled and the selection handler runs again so the level shows as
	/// unlocked.
	/// </summary>
	void OnAcceptUnlockLevel(object sender, EventArgs args)
	{
		int availablePoints = PrefsWriter.GetValueCS<int>("L.U.P.", 0);
		int requiredPoints = GetPointsForLevel(selectedLevel);
		
		PrefsWriter.SetValueCSPM<bool>("LevelUnlocked" + selectedLevel, true);
		
		availablePoints -= requiredPoints;
		PrefsWriter.SetValueCS<int>("L.U.P.", availablePoints);
		
		EnableDisableSliderElements(levelSelectScrollList, true);
		Analytics.logPageView("UNLOCKEDLEVEL", GConst.LEVEL_NAMES[selectedLevel]);
		OnLevelScrollistSelectedItemChanged(levelSelectScrollList.SelectedItem, null);
		popUpMessage.Hide();
	}
	
	void OnDeclineUnlockLevelorBuyPoints(object sender, EventArgs args)
	{
		popUpMessage.Hide();
	}
	
	/// <summary>
	/// Hides the confirm popup first, then enters the same flow as the buy-points button.
	/// </summary>
	void OnAcceptBuyMorePoints(object sender, EventArgs args)
	{
		popUpMessage.Hide();
		OnButtonBuyPointsPressed(sender, args);
	}
	
	void ShowConfirmStatusMessage(string title, string description, EventHandler onPositiveButtonPressed, EventHandler onNegativeButtonPressed)
	{
		popUpMessage.title = title;
		popUpMessage.description = description;
		popUpMessage.onPositiveButtonPressed = onPositiveButtonPressed;
		popUpMessage.onNegativeButtonPressed = onNegativeButtonPressed;
		popUpMessage.popUpWindow = popupWithDescriptionAndConfirmButtons;
		popUpMessage.soundAppear = soundPop;
		
		popUpMessage.Show();
	}
	
	/// <summary>
	/// Opens the way to buy points for the current build. The LmMob offer wall has priority, then
	/// Amazon, then China Mobile, then Ouya or Google. Every path except China Mobile and the offer
	/// wall first checks for network reachability.
	/// </summary>
	void OnButtonBuyPointsPressed(object sender, System.EventArgs ea)
	{
		if (GConst.UseChineseLmMob) 
		{
			LmMobAndroidConnector.Instance.ShowOfferWall();
		}
		else if (GConst.UseAmazonIAP)
		{
			ShowLevelSelectMenu(false);
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				ShowBuyPointsMenu(true);	
			}
			else
			{
				buttonPurchaseFinish.gameObject.SetActive(true);
				purchaseStatusMessage.gameObject.SetActive(true);
				purchaseStatusMessage.SetText(Language.Instance.GetText("CHECK_NETWORK_REACHABILITY"));	
			}
		}
		else if (GConst.ChinaMobile)
		{
			ShowBuyPointsMenu(true);
		}
		else
		{
			ShowLevelSelectMenu(false);
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				if(GConst.OuyaBuild)
				{
					if(OuyaSDK.isIAPInitComplete() )
					{
						// The Ouya product list arrives asynchronously. The 40-second timer and
						// the "connecting" text cover the wait, and `ouyaRequestType` records that
						// the list is meant for the buy-points menu.
						StartCoroutine("ConnectingToServerWaitingTimer", 40.0f);
						ShowLevelSelectMenu(false);

						ouyaProductsToBuy = null;
						List<OuyaSDK.Purchasable> purchasables = new List<OuyaSDK.Purchasable>();
						foreach(string s in OuyaGameObject.Singleton.Purchasables)
							purchasables.Add(new OuyaSDK.Purchasable(s));
						
						OuyaSDK.requestProductList(purchasables);
						ouyaRequestType = OuyaRequestType.BUY_POINTS;
						buttonPurchaseFinish.gameObject.SetActive(false);
						purchaseStatusMessage.gameObject.SetActive(true);
						purchaseStatusMessage.SetText(Language.Instance.GetText("CONNECTING_TO_SERVER"));


					}
					else
					{
						ShowLevelSelectMenu(false);
						buttonPurchaseFinish.gameObject.SetActive(true);
						purchaseStatusMessage.gameObject.SetActive(true);
						purchaseStatusMessage.SetText(Language.Instance.GetText("YOU_ARE_NOT_ALLOWED_TO_MAKE_PAYMENTS"));
					}
				}
				else
				{
				// On Google the market is set up with the products and the menu opens with its
				// fixed labels.
				InitMarketWithProducts ();
				ShowBuyPointsMenu(true);
				}

			}
			else
			{
				buttonPurchaseFinish.gameObject.SetActive(true);
				purchaseStatusMessage.gameObject.SetActive(true);
				purchaseStatusMessage.SetText(Language.Instance.GetText("CHECK_NETWORK_REACHABILITY"));
			}
		}
	}
    
	#region Android Stuff
	/// <summary>
	/// Stops the wait timer and shows the finish button so the user can close the panel.
	/// </summary>
	public void OnPurchaseFailed(string error)
	{
		StopCoroutine("PurchaseWaitingTimer");
		purchaseStatusMessage.SetText("Purchase failed");
		buttonPurchaseFinish.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Thin adapters that fit the Android callback signatures onto the shared handlers; the payload
	/// is dropped.
	/// </summary>
	public void OnPurchaseFailedAndroid(string error)
	{
		OnPurchaseFailed(error);
	}
	
	public void OnPurchaseCancelledAndroid(string productId, string payload)
	{
        OnPurchaseCancelled(productId);
	}
    
	public void OnPurchaseCancelled(string error)
	{
		StopCoroutine("PurchaseWaitingTimer");
		purchaseStatusMessage.SetText("PURCHASE_CANCELED");
		buttonPurchaseFinish.gameObject.SetActive(true);
    }
    #endregion
	
	#region Amazon
	/// <summary>
	/// The all-levels and all-characters products are permanent and only clear their demo flags in
	/// saved prefs. The finish button appears only when no other popup is open and the status text
	/// is visible.
	/// </summary>
	public void OnPurchaseSuccessfullAmazon(AmazonReceipt receipt)
	{
	    string sku = receipt.sku;

		if (sku.Equals("com.zenvavo.muffinknightfree.alllevels"))
		{
			purchaseStatusMessage.SetText("YOU_PURCHASED_MORE_LEVELS");
			PrefsWriter.SetValue<bool>("DEMO_MODE_LVLS", false);
			
			if (!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy)
			{
				buttonPurchaseFinish.gameObject.SetActive(true);
			}
		}
		else if (sku.Equals("com.zenvavo.muffinknightfree.allcharacters"))
		{
			purchaseStatusMessage.SetText("YOU_PURCHASED_OTHER_CHARACTERS");
			PrefsWriter.SetValue<bool>("DEMO_MODE_CHARACTERS", false);
			
			if (!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy)
			{
				buttonPurchaseFinish.gameObject.SetActive(true);
			}
		}
		else
		{
			// Any other Amazon item is treated as an already consumed point pack. A
			// `GooglePurchase` holding only "productId" is built so that the Google crediting path
			// can be reused directly.
			Dictionary<string,object> purchase = new Dictionary<string, object>();
			purchase.Add("productId", sku);
			
			consumingProducts.Add (sku);
			OnConsumeSuccessfull(new GooglePurchase(purchase));
		}
	}
	#endregion

	
	#region Android
	/// <summary>
	/// Google path for a finished purchase. `inPurchase` stays true until
	/// `ShowTransactionStatusAndroid` clears it after points are credited.
	/// </summary>
	private void OnPurchaseSuccessfullAndroid(GooglePurchase purchase)
	{
		inPurchase = true;
		if (purchase.productId.Equals("com.zenvavo.muffinknightfree.alllevels"))
		{
			purchaseStatusMessage.SetText("YOU_PURCHASED_MORE_LEVELS");
			PrefsWriter.SetValue<bool>("DEMO_MODE_LVLS", false);
			
			if (!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy)
			{
				buttonPurchaseFinish.gameObject.SetActive(true);
			}
		}
		else if (purchase.productId.Equals("com.zenvavo.muffinknightfree.allcharacters"))
		{
			purchaseStatusMessage.SetText("YOU_PURCHASED_OTHER_CHARACTERS");
			PrefsWriter.SetValue<bool>("DEMO_MODE_CHARACTERS", false);
			
			if (!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy)
			{
				buttonPurchaseFinish.gameObject.SetActive(true);
			}
		}
		else
		{
			// Point packs are not credited here. They are first sent to `consumeProduct`, and
			// crediting happens in `OnConsumeSuccessfull`.
			GoogleIAB.consumeProduct (purchase.productId);	
		}
	}

	/// <summary>
	/// Restores owned permanent items from the query result and consumes any other purchase still
	/// owned. The demo flags are only ever cleared here, never set back to true.
	/// </summary>
	private void OnQueryProductsSuccessfull(List<GooglePurchase> purchases, List<GoogleSkuInfo> catalog)
	{
		bool demoLevels = true;
		bool demoCharacters = true;
		
		foreach(GooglePurchase purchase in purchases)
		{
			if (purchase.productId.Equals("com.zenvavo.muffinknightfree.alllevels"))
			{
				demoLevels = false;
			}
			else if (purchase.productId.Equals("com.zenvavo.muffinknightfree.allcharacters"))
			{
				demoCharacters = false;
			}
			else
			{
				consumingProducts.Add (purchase.productId);
				GoogleIAB.consumeProduct (purchase.productId);
				
			}
		}
		
		DebugMuffin.LogBari("Demo levels: " +demoLevels + " demoCharacters: " + demoCharacters);
		if (!demoLevels)	
		{
			PrefsWriter.SetValue<bool>("DEMO_MODE_LVLS", false);
		}
		
		if (!demoCharacters)
		{
			PrefsWriter.SetValue<bool>("DEMO_MODE_CHARACTERS", false);
		}
	}
	
	/// <summary>
	/// Maps a consumed product to its point count. The checks are independent, and an identifier
	/// matching none of them credits nothing. The 5-point pack uses a literal, while the others
	/// read the `product2Points` to `product5Points` fields.
	/// </summary>
	private void OnConsumeSuccessfull(GooglePurchase purchase)
	{
		string productId = purchase.productId;

		if (productId.Equals("com.zenvavo.muffinknightfree.5points"))
		{
			ShowTransactionStatusAndroid(5);
		}
	
		if (productId.Equals("com.zenvavo.muffinknightfree.15points"))
		{
			ShowTransactionStatusAndroid(product2Points);
		}
	
		if (productId.Equals("com.zenvavo.muffinknightfree.25points"))
		{
			ShowTransactionStatusAndroid(product3Points);
		}
	
		if (productId.Equals("com.zenvavo.muffinknightfree.50points"))
		{
			ShowTransactionStatusAndroid(product4Points);	
		}
					
		if (productId.Equals("com.zenvavo.muffinknightfree.100points"))
		{
			ShowTransactionStatusAndroid(product5Points);	
		}		
	}
	
	/// <summary>
	/// Adds the points to the stored balance, for example 7 + 15 = 22, then shows the localized
	/// receipt text.
	/// </summary>
	private void ShowTransactionStatusAndroid(int points)
	{
		int availablePoints = PrefsWriter.GetValueCS<int>("L.U.P.", 0);
		availablePoints += points;
		PrefsWriter.SetValueCS<int>("L.U.P.", availablePoints);
		
		string message = Language.Instance.GetText("YOU_HAVE_PURCHASED") + " " + points + " " + Language.Instance.GetText("POINTS");
		purchaseStatusMessage.SetText(message);

		if (!popUpWindow.gameObject.activeInHierarchy && purchaseStatusMessage.gameObject.activeInHierarchy)
		{
			buttonPurchaseFinish.gameObject.SetActive(true);
		}
		
		inPurchase = false;
	}
	#endregion
	
	
		#region Ouya

		/// <summary>
		/// On success, `message` carries the purchased product identifier. It is replaced by the
		/// points-received text, or by a no-match text if no product is found. On failure, the
		/// incoming message is shown as it is. Either way the finish button appears.
		/// </summary>
		void ShowTransactionStatusOuya(string message, bool success) {
			
			if (success) {
				
				OuyaSDK.Product p = GetStoreKitProductForProdIdOuya(message);
				if (p != null)
				{
					int pointsInProduct = GetPointsForProductOuya(p);
					int totalPoints = PrefsWriter.GetValueCS<int>("L.U.P.", 0);
					totalPoints += pointsInProduct;
					PrefsWriter.SetValueCS<int>("L.U.P.", totalPoints);
					
					message = string.Format(Language.Instance.GetText("YOU_HAVE_RECEIVED_LEVEL_UP_POINTS"), pointsInProduct);
					
					// `availablePoints` here is a text field, and its label is refreshed only if
					// it exists.
					if (availablePoints)
					{
						availablePoints.text = PrefsWriter.GetValueCS<int>("L.U.P.", 0).ToString();
					}
				}
				else
				{
					message = "There is no product matching\nthat Product Identifier";
					
				}
			} 
			
			buttonPurchaseFinish.gameObject.SetActive(true);
			purchaseStatusMessage.SetText(message);
			
			
			
		}
		#endregion
}
