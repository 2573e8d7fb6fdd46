using UnityEngine;

public class SphereScript : MonoBehaviour {
	private MainInstance main;

	void Awake(){
		main = (MainInstance)FindObjectOfType(typeof(MainInstance));
	}
	public void fallThrough(){ //called by addScore; pause mutes this source
		audio.volume = 1;
		audio.Play();
	}
	void OnTriggerEnter(Collider other){
		// Only the top trigger loses the game; other colliders do nothing.
		if(other.transform == main.topHit)
			main.loseGame();
	}
}
