using UnityEngine;

public class Planks : MonoBehaviour {
	public Transform[] planks; //the starting planks of the scene
	private Vector3[] starts;

	/// <summary>
	/// Start positions are recorded in Awake, before any frame moves the planks.
	/// </summary>
	void Awake(){
		starts = new Vector3[planks.Length];
		for(int i = 0; i<planks.Length;i++)
			starts[i] = planks[i].position;
	}
	public void reset(){ //called by resetGame
		for(int i = 0; i<planks.Length;i++){
			planks[i].position = starts[i];
			planks[i].gameObject.SetActive(true);
		}
	}
}
