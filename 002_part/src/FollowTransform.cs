using UnityEngine;

public class FollowTransform : MonoBehaviour {
	//attach gameobjects to this script and provide a transform
	//fix for each one, track the transform

	public Transform ball;
	public Vector3 offset;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Set every frame, so the follower holds the exact offset from the ball, with no
		// smoothing.
		transform.position = ball.transform.position + offset;
	}
}
