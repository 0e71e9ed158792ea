/*
 * Pause menu. Opening it sets the Paused preference to 1, stops time, hides the main UI and shows
 * the first child panel. Closing it reverses each of these steps. Help swaps the panel for the
 * help window but leaves time stopped until MyHelp closes. Start clears Paused and requests an ad
 * when removeads is 0. Contact opens a prefilled email.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	public GameObject openMenuButton;
	public GameObject contactButton;
	public GameObject moreAppsButton;
	public GameObject helpButton;
	public GameObject closeButton;
	public GameObject helpWindow;
	public GameObject mainUI;
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt("removeads")==0){
			PPPromoBinding.triggerCustomEvent("showAd");
		}
		PlayerPrefs.SetInt("Paused",0);
		UIEventListener.Get(contactButton).onClick += ContactClicked;
		UIEventListener.Get(moreAppsButton).onClick += MoreAppsClicked;
		UIEventListener.Get(helpButton).onClick += HelpClicked;
		UIEventListener.Get(closeButton).onClick += CloseButtonClicked;
		UIEventListener.Get(openMenuButton).onClick += OpenMenuClicked;
	}
	void CloseButtonClicked(GameObject go){
		PlayerPrefs.SetInt("Paused",0);
		Time.timeScale=1;
		mainUI.SetActive(true);
		transform.GetChild(0).gameObject.SetActive(false);
	}
	void HelpClicked(GameObject go){
		
		helpWindow.SetActive(true);
		transform.GetChild(0).gameObject.SetActive(false);
	}
	void MoreAppsClicked(GameObject go){
		PPPromoBinding.moreGreatApps();
	}
	void OpenMenuClicked(GameObject go){
		PlayerPrefs.SetInt("Paused",1);
		Time.timeScale=0;
		mainUI.SetActive(false);
		transform.GetChild(0).gameObject.SetActive(true);
	}
	void ContactClicked(GameObject go){
		EtceteraAndroid.showEmailComposer("feedback@support.example", "Feedback for HorseCraftAndroid", "Enter Message Here:\n\nDELETE THIS LINE TO ENSURE A RESPONSE", false);		
	}
}
