using UnityEngine;

public class PlayerCamera : MonoBehaviour {
	public Transform runner;
	private Vector3 offset;
	// Use this for initialization
	void Start () {
		// Start waits until the run enables this script, so the offset is the one at the start of the run.
		offset=transform.position-runner.position;
	}
	void LateUpdate(){
		transform.position=runner.position+offset;
	}
}
