/*
 * Runs the endless flight in the "fly" scene. Start applies the stored skins, wires up the buttons
 * and clears the GameOver preference. Until the start button is pressed, FixedUpdate only eases
 * the animal toward groundY, and landing on Floor reveals that button. Once running, FixedUpdate
 * sets the forward speed and the tilt steering and adds up the distance. Dropping below groundY
 * removes control, and dropping 2 units further releases the camera and calls GameOver two seconds
 * later. GameOver freezes time, shows this run's score and the best scores, and stores any new
 * bests in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class AnimalRun : MonoBehaviour {
	
	public float speed = 20f;
	public GameObject pig;
	
	float groundY;
	
	Vector3 lastPos;
	public float distanceTraveled;
	public GameObject scoreObj;
	UILabel scoreLabel;
	
	public GameObject JumpButton;
	bool jumping =false;
	Vector3 animalVelocity;
	Vector3 slowTurn;
	bool runStarted=false;
	public GameObject startRunButton;
	PlayerCamera playerCam;
	bool running;
	
	public GameObject carrotCountLabel;
	int carrotCount;
	
	public AudioClip chewSound;
	public AudioClip oink;
	public AudioClip boom;
	public AudioClip wingSound;
	
	public GameObject scoreWindow;
	public GameObject flyAgainButton;
	public GameObject backToPenButton;
	public GameObject scoreDistance;
	public GameObject scoreCarrots;
	public GameObject mainUI;
	public GameObject wings;
	
	public GameObject steve;
	public GameObject pigBody;
	
	
	public GameObject bestCarrotCount;
	public GameObject bestDistance;
	
	public GameObject help;
	/// <summary>
	/// Static, so the help panel opens only on the first run of each app session, even after the
	/// scene reloads.
	/// </summary>
	public static bool firstTime=true;
	
	void Start () {
		if (PlayerPrefs.GetInt("removeads")==0){
			PPPromoBinding.triggerCustomEvent("showAd");
		}
		if (GameObject.Find("SkinManager")){
			steve.renderer.material.mainTexture=GameObject.Find("SkinManager").GetComponent<SkinManager>().GetSkin();
		}else if (GameObject.Find("SkinManager(Clone)")){
			steve.renderer.material.mainTexture=GameObject.Find("SkinManager(Clone)").GetComponent<SkinManager>().GetSkin();
		}
		pig.GetComponent<Animation>().Stop();
		if (firstTime){
			help.SetActive(true);
			firstTime=false;
		}
		print("Took out this line...");
		steve.SetActive(Skins.hasRider);
		if (Skins.pigTexture!=null){
			pigBody.renderer.material.mainTexture=Skins.pigTexture;
		}
		Time.timeScale=1;
		wings.GetComponent<Animation>().Play();
		mainUI.SetActive(false);
		// Set to 1 again by ReleaseCamera and by GameOver.
		PlayerPrefs.SetInt("GameOver",0);
		UIEventListener.Get(flyAgainButton).onClick += FlyAgain;
		UIEventListener.Get(backToPenButton).onClick += BackToPen;
		UIEventListener.Get(startRunButton).onClick += startRun;
		// Bound to both hover and press, and Jump ignores any call whose flag is false.
		UIEventListener.Get(JumpButton).onHover += Jump;
		UIEventListener.Get(JumpButton).onPress += Jump;
		carrotCountLabel.GetComponent<UILabel>().text="0";
		groundY=0.5f;
		lastPos=transform.position;
		scoreLabel=scoreObj.GetComponent<UILabel>();
		scoreLabel.text="0";
		playerCam = Camera.main.GetComponent<PlayerCamera>();
	}
	/// <summary>
	/// Both buttons restore time scale first, because GameOver set it to 0 and the value carries
	/// into the next scene.
	/// </summary>
	void FlyAgain(GameObject go){
		Time.timeScale=1;
		Application.LoadLevel("fly");
	}
	void BackToPen(GameObject go){
		Time.timeScale=1;
		Application.LoadLevel("pig");
	}
	void Jump(GameObject go, bool pressed){
		// The jumping flag blocks a second jump until a Floor collision clears it.
		if (!pressed||jumping){
			return;
		}
		if (running){
				rigidbody.useGravity=true;
				rigidbody.constraints=RigidbodyConstraints.FreezeRotation;
				rigidbody.velocity=new Vector3(0,5.5f,0);
				jumping=true;
				audio.PlayOneShot(oink);
				audio.Play();
				wings.GetComponent<Animation>().Play();
		}
	}
	void startRun(GameObject go){
		pig.GetComponent<Animation>().Play();
		mainUI.SetActive(true);
		running=true;
		startRunButton.SetActive(false);
		playerCam.enabled=true;
		runStarted=true;
		Camera.main.gameObject.GetComponent<AudioSource>().Play();
	}
	void FixedUpdate(){
		if (runStarted){
			// Forward speed is set only at or above ground. Below ground, animalVelocity.z keeps
			// its last value.
			if (transform.position.y>=groundY){
				animalVelocity.z=speed;
			}
			// A tilt of 0.5 gives a sideways velocity of 15. Below the 0.1 dead zone, Slerp takes
			// 0.02*5 = 10% off the current x velocity at each step.
			if (Mathf.Abs(Input.acceleration.x)>0.1f){
				animalVelocity.x=Input.acceleration.x*30f;
			}else{
				
				slowTurn=Vector3.Slerp(new Vector3(rigidbody.velocity.x,0,0),Vector3.zero,Time.fixedDeltaTime*5f);
				animalVelocity.x=slowTurn.x;
			}
			if (running){
				rigidbody.velocity=new Vector3(animalVelocity.x,rigidbody.velocity.y,animalVelocity.z);
			}
			// Counts only horizontal XZ movement between physics steps, so rising and falling add
			// nothing. The label shows the whole-number part.
			distanceTraveled+=Vector2.Distance(new Vector2(transform.position.x,transform.position.z),new Vector2(lastPos.x,lastPos.z));
			scoreLabel.text=((int)distanceTraveled).ToString();
			lastPos=transform.position;
			
			// Death
			if (transform.position.y<groundY){
				running=false;
				rigidbody.useGravity=true;
				rigidbody.constraints=RigidbodyConstraints.FreezeRotation;
			}
			// The camera is released only after a further drop of 2 units, so the fall stays in
			// view first.
			if (transform.position.y<groundY-2f){
				StartCoroutine("ReleaseCamera");
			}
		}
		else if (!running){
			// Before the run, moves the height toward groundY by a small fraction of the gap at
			// each physics step.
			transform.position=Vector3.Slerp(transform.position,new Vector3(transform.position.x,groundY,transform.position.z),Time.fixedDeltaTime);
		}
	}
	IEnumerator ReleaseCamera(){
		Camera.main.GetComponent<PlayerCamera>().enabled=false;
		PlayerPrefs.SetInt("GameOver",1);
		// WaitForSeconds runs on scaled time, which is still 1 here. GameOver then sets it to 0.
		yield return new WaitForSeconds(2f);
		GameOver();
	}
	void OnCollisionEnter(Collision c){
		if (c.collider.name.Equals("Obstacle")){
			if (c.gameObject.tag.Equals("tnt")){
				audio.PlayOneShot(boom);
			}
			GameOver();
		}else if (c.collider.name.Equals("Floor")){
			jumping=false;
			// Landing freezes Y and turns off gravity, which holds the runner at a fixed height
			// until the next jump or gap.
			rigidbody.constraints=RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
			rigidbody.useGravity=false;
			if (!runStarted){
				startRunButton.SetActive(true);
				audio.loop=false;
			}
			wings.GetComponent<Animation>().Stop();
			audio.Stop();
		}
	}
	void OnTriggerEnter(Collider c){
		// A gap starts a fall and sets jumping so that no jump can begin in midair.
		if (c.collider.name.Equals("noFloor")){
			jumping=true;
			rigidbody.useGravity=true;
			rigidbody.constraints=RigidbodyConstraints.FreezeRotation;
		}else if (c.collider.name.Equals("carrot")){
			audio.PlayOneShot(chewSound);
			carrotCount++;
			carrotCountLabel.GetComponent<UILabel>().text=carrotCount.ToString();
			// The carrot is destroyed so that it cannot be counted twice.
			Destroy(c.collider.gameObject);
		}
	}
	void GameOver(){
		PlayerPrefs.SetInt("GameOver",1);
		Time.timeScale=0;
		scoreDistance.GetComponent<UILabel>().text=((int)distanceTraveled).ToString();
		scoreCarrots.GetComponent<UILabel>().text=carrotCount.ToString();
		// GetInt returns 0 for a missing key, so the first run stores any positive distance. If
		// 120 is stored, a run of 95.7 compares as 95, and the label shows 120.
		if ((int)distanceTraveled>PlayerPrefs.GetInt("distanceTraveled")){
			PlayerPrefs.SetInt("distanceTraveled",(int)distanceTraveled);
			bestDistance.GetComponent<UILabel>().text=((int)distanceTraveled).ToString();
		}else{
			bestDistance.GetComponent<UILabel>().text=PlayerPrefs.GetInt("distanceTraveled").ToString();
		}
		if (carrotCount>PlayerPrefs.GetInt("bestCarrotCount")){
			PlayerPrefs.SetInt("bestCarrotCount",carrotCount);
			bestCarrotCount.GetComponent<UILabel>().text=carrotCount.ToString();
		}else{
			bestCarrotCount.GetComponent<UILabel>().text=PlayerPrefs.GetInt("bestCarrotCount").ToString();
		}
		
		scoreWindow.SetActive(true);
		mainUI.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {	

	}
}
