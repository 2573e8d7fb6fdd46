/*
 * Shows a two-line notice: notify puts the given strings into both texts, each in a font picked at
 * random from fonts, and plays the notificationPlayer animation, whose event calls playColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpScript : MonoBehaviour {
	public Text topText;
	public Text bottomText;
	public GameObject topObj;
	public GameObject bottomObj;
	public Font[] fonts;
	public Animation anim;

	private Font RandomFont(){
		return fonts[UnityEngine.Random.Range(0,fonts.Length)];
	}

	public void notify(string top, string bottom){
		topText.font = RandomFont();
		bottomText.font = RandomFont();
		topText.text = top;
		bottomText.text = bottom;
		anim.Play("notificationPlayer");
	}

	void Start () {
	}

	void playColor(){ //called by animation
		topText.text = "YEAH";
		bottomText.text = "FUCK!!!";
	}
}
