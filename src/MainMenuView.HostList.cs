/*
 * Handles purchase failure and cancel callbacks by stopping the purchase timer, showing a status
 * message and enabling the finish button. DisplayHosts polls hostInfoMessagesReceived while
 * mustPollHostList holds, refreshes pooled host buttons when the count changes, and drops entries
 * older than 0.9 seconds. When polling ends it clears the list and stops broadcasting.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using static OuyaSDK;
using UnityEngine;

public partial class MainMenuView : MonoBehaviour, IGetProductsListener, IPurchaseListener
{
	public void OuyaPurchaseOnFailure(int errorCode, string errorMessage) {
		StopCoroutine("PurchaseWaitingTimer");
		purchaseStatusMessage.SetText("Purchase failed! Err: "+errorMessage+" "+errorCode);
		buttonPurchaseFinish.gameObject.SetActive(true);		
	}

	public void OuyaPurchaseOnCancel() {
		StopCoroutine("PurchaseWaitingTimer");
		purchaseStatusMessage.SetText("Purchase Cancelled!");	
		buttonPurchaseFinish.gameObject.SetActive(true);
	}

	IEnumerator DisplayHosts(TextMesh aStatusTextMesh, ObjectPool<HostButton> aHostArray) {
		aStatusTextMesh.SetText("SEARCHING_FOR_HOSTS");
		// -1 never equals a list count, so the first pass always fills the buttons.
		int receivedCount = -1;
		while (mustPollHostList) {
			bool removedOldItem = false;
			if (receivedCount != hostInfoMessagesReceived.Count) {
				receivedCount = hostInfoMessagesReceived.Count;
				// Hosts beyond the pool size are not shown; buttons past the count are hidden.
				for (int i = receivedCount; i < aHostArray.Items.Count; i++)
					aHostArray.Items [i].gameObject.SetActive (false);
				for (int i = 0; i < Mathf.Min (receivedCount, aHostArray.Items.Count); i++) {
					aHostArray.Items [i].gameObject.SetActive (true);
					aHostArray.Items [i].HostInfoProperty = hostInfoMessagesReceived [i];
					aHostArray.Items [i].buttonText.SetText (hostInfoMessagesReceived [i].serverName + "\n" + Language.Instance.GetText ("MAX_LEVEL_UNLOCKED") + ": " + hostInfoMessagesReceived [i].maxLevelUnlockedName);
				}
				// The searching message shows only while no host is listed.
				aStatusTextMesh.gameObject.SetActive (receivedCount == 0);
			} 

			// Each foreach pass removes at most one stale entry and breaks, because changing the
			// list mid-enumeration would throw. The outer loop repeats until a pass reaches an
			// entry equal to the last one, or the list empties.
			while ((!removedOldItem) && (hostInfoMessagesReceived.Count > 0)) {
				foreach (var item in hostInfoMessagesReceived) {
					TimeSpan timeSpanSinceReceived = DateTime.Now - item.messageReceivedTime;
					// An entry received 1.2 s ago is removed; one 0.5 s old stays.
					if (timeSpanSinceReceived.TotalSeconds > 0.9f) {
						hostInfoMessagesReceived.Remove (item);
						break;
					}
					if (hostInfoMessagesReceived [hostInfoMessagesReceived.Count - 1].Equals (item))
						removedOldItem = true;
				}
			}

			yield return new WaitForSeconds(HOST_LIST_REFRESH_RATE);
		}
		hostInfoMessagesReceived.Clear();
		lanBroadcastService.StopBroadCasting();
		aStatusTextMesh.gameObject.SetActive(false);
	}

	IEnumerator WaitMsOrUntilStopCommand(float milliseconds) {
		// waited sums Time.deltaTime in seconds, hence the division; 500 ms ends after about 0.5
		// s, or sooner once polling stops.
		for (float waited = 0f; waited < milliseconds / 1000f && mustPollHostList; waited += Time.deltaTime)
			yield return null;
	}
}
