/*
 * Shows the pause or game-over menu on request; reload hides both and sends playFake to the first
 * active MainInstance found.
 */
using UnityEngine;

public class UIScript : MonoBehaviour {
	public GameObject pauseMenu;
	public GameObject gameOverMenu;

	public void pause(){
		pauseMenu.SetActive(true);
	}
	public void submitMenu(){
		gameOverMenu.SetActive(true);
	}
	public void reload(){ //back to the menu
		pauseMenu.SetActive(false);
		gameOverMenu.SetActive(false);
		((MainInstance)FindObjectOfType(typeof(MainInstance))).SendMessage("playFake");
	}
}
