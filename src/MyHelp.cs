/*
 * Closes the help window: resumes time, clears the Paused preference and shows the main UI again,
 * undoing Menu's pause.
 */
using UnityEngine;

public class MyHelp : MonoBehaviour {
	public GameObject closeButton;
	public GameObject mainUI;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(closeButton).onClick += CloseButtonClicked;
	}
	void CloseButtonClicked(GameObject go){
		Time.timeScale=1;
		PlayerPrefs.SetInt("Paused",0);
		mainUI.SetActive(true);
		gameObject.SetActive(false);
	}
}
