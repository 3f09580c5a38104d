/*
 * Daily reward panel that stores the day of the year it was last dismissed and shows itself on any
 * other day. OK grants 5 crystals, saves today and sends an analytics event.
 */
using UnityEngine;
using Soomla.Store;
using System;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class WelcomeBack : MonoBehaviour {
	// Welcome Back Info Panel for whole currency
	private string WELCOME_BACK_KEY = "welcomeBackDate";
	
	// Use this for initialization
	void Start () {
		Vector3 origPosition = transform.localPosition;
		// The panel is centred at x and y zero and keeps its depth.
		transform.localPosition = new Vector3(0, 0, origPosition.z);

		ShowOrHide();
	}

	public void ShowOrHide () {
		if (PlayerPrefs.HasKey(WELCOME_BACK_KEY)) {
			// Only the day of the year is compared, so returning on the same date a year later
			// shows nothing.
			if (PlayerPrefs.GetInt(WELCOME_BACK_KEY) != DateTime.Now.DayOfYear) {
				gameObject.SetActive(true);
			} else {
				gameObject.SetActive(false);
			}
		} else {
			// On the first launch the key is set to today and the panel stays hidden, so the
			// reward first appears on a later day.
			PlayerPrefs.SetInt(WELCOME_BACK_KEY, DateTime.Now.DayOfYear);
			PlayerPrefs.Save();
			gameObject.SetActive (false);
		}
		
	}

	void OK () {
		StoreInventory.GiveItem(GameStoreAssets.CRYSTAL_CURRENCY_ITEM_ID, 5);
		PlayerPrefs.SetInt(WELCOME_BACK_KEY, DateTime.Now.DayOfYear);
		PlayerPrefs.Save();

		gameObject.SetActive (false);
		
		// Sending Analytics (something was clicked in the panel)
		string eventName = "welcomeback";
		Dictionary<string,object> eventAttr = new Dictionary<string,object>();
		
		// The attribute's value is the key name itself, not a date.
		eventAttr.Add("welcomeback " , WELCOME_BACK_KEY);
		UnityAnalytics.CustomEvent(eventName, eventAttr);
	}
}
