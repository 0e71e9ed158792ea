/*
 * Lays track pieces 11.4 units apart along z as children of this object, always keeping six pieces
 * ahead of the runner. obstacleFrequency counts down once per added piece, and an obstacle appears
 * when it reaches 0. Reset to 4 or 5 and then decremented in the same call, it leaves 3 or 4 plain
 * pieces between obstacles. Before 500 distance, obstacles come only from the first five entries
 * and plain pieces use the template. After that, any obstacle and random harder pieces are used.
 */
using UnityEngine;

public class BuildTrack : MonoBehaviour {
	public AnimalRun animRun;
	public GameObject trackPiece;
	
	public GameObject[] trackPiecesHarder;
	public GameObject[] obstaclePieces;

	GameObject currentPiece;
	Vector3 refPos;
	int obstacleFrequency = 4;
	
	void Start () {
		refPos=trackPiece.transform.position;
		for (int i = 0; i<6; i++){
			currentPiece=(GameObject)Instantiate(trackPiece,new Vector3(refPos.x,refPos.y,refPos.z+11.4f),Quaternion.identity);
			currentPiece.transform.parent=transform;
			refPos=currentPiece.transform.position;
		}
	}
	// Keeps six pieces laid ahead of the runner.
	void Update () {
		if (refPos.z-animRun.transform.position.z<6*11.4f){
			AddPiece();
		}
	}
	public void AddPiece(){
		if (animRun.distanceTraveled<500){
			if (obstacleFrequency==0){
				currentPiece=(GameObject)Instantiate(obstaclePieces[Random.Range(0,5)],new Vector3(refPos.x,refPos.y,refPos.z+11.4f),Quaternion.identity);
				obstacleFrequency=Random.Range(4,6);
			}else{
				currentPiece=(GameObject)Instantiate(trackPiece,new Vector3(refPos.x,refPos.y,refPos.z+11.4f),Quaternion.identity);
			}
		}else{
			if (obstacleFrequency==0){
				currentPiece=(GameObject)Instantiate(obstaclePieces[Random.Range(0,obstaclePieces.Length)],new Vector3(refPos.x,refPos.y,refPos.z+11.4f),Quaternion.identity);
				obstacleFrequency=Random.Range(4,6);
			}else{
				currentPiece=(GameObject)Instantiate(trackPiecesHarder[Random.Range(0,trackPiecesHarder.Length)],new Vector3(refPos.x,refPos.y,refPos.z+11.4f),Quaternion.identity);
			}
		}
		currentPiece.transform.parent=transform;
		refPos=currentPiece.transform.position;
		obstacleFrequency--;
	}
}
