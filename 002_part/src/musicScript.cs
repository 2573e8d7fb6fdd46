using UnityEngine;

public class musicScript : MonoBehaviour {
	// Called by the volume slider; MainInstance reads the saved volume back at start.
	public void setVolume(float volume){
		audio.volume = volume;
		PlayerPrefs.SetFloat("volume",volume);
	}
}
