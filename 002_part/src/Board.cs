/*
 * Awards score once per board: when the MainInstance wind-sound object drops below this board, the
 * board plays the wind clip and passes its own height to addScore, then destroys itself once it is
 * more than 7.6 units above the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour {
	void Awake(){
		main = (MainInstance)FindObjectOfType(typeof(MainInstance));
		theCamera = main.theCamera;
		theReference = main.windSound;
		windSound = main.windSoundFile;
		theTransform = transform;

	}
	// Update is called once per frame
	void Update () {
		if(gaveScore){
			if(theTransform.position.y - theCamera.transform.position.y > 7.6f){
				Destroy(gameObject);
			}
		} else if(theReference.transform.position.y < theTransform.position.y){
			theReference.audio.PlayOneShot(windSound);
			main.addScore(theTransform.position.y);
			gaveScore = true;
		}
	}

	private bool gaveScore;
	private AudioSource theReference; //will use this to find sfx instance
	private Transform theCamera;
	private AudioClip windSound;
	private Transform theTransform;
	private MainInstance main;
}
