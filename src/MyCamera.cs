/*
 * Turns the camera toward the rider target each frame. That target is chosen in Start because
 * hasRider starts true.
 */
using UnityEngine;

public class MyCamera : MonoBehaviour {
	public Transform animalLookAt;
	public Transform riderLookAt;
	private Transform lookAt;
	private bool hasRider=true;
	// Use this for initialization
	void Start () {
		if (hasRider){
			lookAt=riderLookAt;
		}
	}
	void Update(){
		camera.transform.LookAt(lookAt.transform);
	}
}
