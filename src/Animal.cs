/*
 * Drives the animal in the pen scene through a small state machine shared by the rotating,
 * walking, callingAnimal and animalReturned flags. Wait idles, then Rotate picks a random heading,
 * and Update turns the animal toward it and walks it 4–8 units forward, provided the point ahead
 * lies inside the fence. The call button bends this loop: the animal turns and runs back to its
 * start position, then turns to its start rotation. The trick button emails the rider texture as a
 * PNG. The fly button saves the skin, shows the wings, fades the screen and loads the "fly" scene.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class Animal : MonoBehaviour {
	public GameObject pigObj;
	private bool rotating = false;
	private bool walking = false;
	private Vector3 walkTo;
	private Quaternion targetRotation;
	public GameObject fenceCollider;
	private bool test = false;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private bool callingAnimal=false;
	public GameObject callButton;
	public GameObject trickButton;
	private bool animalReturned=false;
	private bool performing;
	public GameObject flyButton;
	private MyCamera myCamera;
	private bool flyAway=false;
	public AudioClip wingsSound;
	public AudioClip callSound;
	public AudioClip trickSound;
	public AudioClip oink;
	private bool fadeOut=false;
	public GameObject wings;
	private Animation wingsAnimation;
	public GameObject steve;
	public GameObject pigBody;
	private Animator animator;
	public GameObject idleHorse;
	public GameObject walkHorse;
	public GameObject skinManager;
	
	// fade
	static int showCB=0;
	private bool isFading;
	public iGUIImage fadeScreen;
	// Use this for initialization
	void Start () {
		// Creates a SkinManager only when none exists under either name, and renames the copy so
		// that Fly's Find("SkinManager") locates it.
		if (!GameObject.Find("SkinManager") && !GameObject.Find("SkinManager(Clone)")){
			Object o = Instantiate(skinManager);
			o.name="SkinManager";
		}
		pigObj.GetComponentInChildren<Animation>().animation["idle"].speed=0.2f;
		print("Should always set back to steve?");
		if (Skins.pigTexture!=null){
			pigBody.renderer.material.mainTexture=Skins.pigTexture;
		}
		wings.SetActive(false);
		wingsAnimation=wings.GetComponent<Animation>();
		// Time scale is global and survives scene loads, and the run and menu scripts set it to
		// zero.
		Time.timeScale=1;
		UIEventListener.Get(callButton).onClick += CallAnimal;
		UIEventListener.Get(trickButton).onClick += PerformTrick;
		UIEventListener.Get(flyButton).onClick += Fly;
		myCamera = Camera.main.GetComponent<MyCamera>();
		// The start pose is where CallAnimal brings the animal back to and which way it faces once
		// it arrives.
		startPosition = transform.position;
		startRotation = transform.rotation;
		StartCoroutine("Wait");
	}
	void Fly(GameObject go){
		
		GameObject.Find("SkinManager").GetComponent<SkinManager>().SetSkin(steve.renderer.material.mainTexture);
		StartCoroutine("FlyAway");

	}
	IEnumerator FlyAway(){
		audio.PlayOneShot(oink);
		wings.SetActive(true);
		fadeOut=true;
		myCamera.enabled=false;
		yield return new WaitForSeconds(1.2f);
		flyAway=true;
		audio.clip=wingsSound;
		audio.Play();
		wingsAnimation.Play();
	}
	/// <summary>
	/// showCB is static, so the count carries across scene loads. The interstitial shows on the
	/// sixth counted call when the AdRemoval key is absent, and then the count restarts.
	/// </summary>
	void CheckCB(){
		showCB++;
		if (!PlayerPrefs.HasKey("AdRemoval")&&showCB==6){
			ChartboostAndroid.showInterstitial(null);
			showCB=0;
		}
	}
	void PerformTrick(GameObject go){

		Texture2D tex = steve.renderer.material.mainTexture as Texture2D;
		tex.filterMode=FilterMode.Point;
		byte[] bytes = tex.EncodeToPNG();
		System.IO.File.WriteAllBytes(Application.persistentDataPath+"/skin.png", bytes);
		EtceteraAndroid.showEmailComposer("","Check out my skin from HorseCraft!","",false,Application.persistentDataPath+"/skin.png");

		if (!PlayerPrefs.HasKey("AdRemoval")){
			// Setting 5 makes the increment inside CheckCB reach 6, so the interstitial shows
			// right after the email composer opens.
			showCB=5;
			CheckCB();
		}

	}
	void CallAnimal(GameObject go){
		if (!PlayerPrefs.HasKey("AdRemoval")){
			CheckCB();
		}
		// Cancels any pending Wait so that it cannot start a random turn partway through the
		// return.
		StopAllCoroutines();
		callingAnimal=true;
		walking=false;
		rotating=true;
		targetRotation = Quaternion.LookRotation(startPosition-transform.position,transform.up);
		walkTo=startPosition;
		audio.PlayOneShot(callSound);
	}
	void Rotate(){
		rotating=true;
		Vector3 newRot=new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f));
		targetRotation = Quaternion.LookRotation(newRot,transform.up);
	}
	void Rotate(Quaternion rot){
		rotating=true;
		targetRotation = rot;
	}
	void OnTriggerEnter(Collider collider){
		// Any trigger other than the object named "Colliders" ends a walk. Wait then clears
		// walking at once.
		if (!collider.gameObject.name.Equals("Colliders")&&walking){
			StopAllCoroutines();
			StartCoroutine("Wait");
		}
	}
	/// <summary>
	/// Idles for 1–10 s, or for 10 s after a finished call, before choosing a new heading.
	/// </summary>
	IEnumerator Wait(){
		walking=false;
		float rand = Random.Range(1f,10f);
		if (animalReturned){
			yield return new WaitForSeconds(10);
		}else{
			yield return new WaitForSeconds(rand);
		}
		Rotate();
	}
	void Update () {
		if (fadeOut){
			Camera.main.audio.volume-=Time.deltaTime*0.02f;
		}
		if (performing&&!animation.IsPlaying("trick")){
			performing=false;
			StartCoroutine("Wait");
		}
		if (rotating){
			float rotSpeed = 2;
			if (callingAnimal){
				rotSpeed = 6;
			}
			// Lerping by deltaTime*speed closes a fixed fraction of the remaining angle each
			// frame, so the turn slows as it nears the target and counts as done below half a
			// degree.
			transform.rotation=Quaternion.Lerp(transform.rotation,targetRotation,Time.deltaTime*rotSpeed);

			if (Quaternion.Angle(transform.rotation,targetRotation)<0.5f){
				rotating=false;
				if (!callingAnimal){
					walkTo=transform.forward*Random.Range(4f,8f)+transform.position;
				}
				if (!animalReturned){
					walking=true;
				}else{
					callingAnimal=false;
					StopAllCoroutines();
					// Wait is started before animalReturned is cleared and reads the flag before
					// its first yield, so this idle lasts the full 10 s.
					StartCoroutine("Wait");
					animalReturned=false;
				}
				// This is checked once per finished turn. If the point 3 units ahead is outside
				// the fence bounds, the walk is cancelled and a new random heading is chosen.
				if (!fenceCollider.GetComponent<Collider>().bounds.Contains((transform.forward*3)+transform.position)){
					walking=false;
					Rotate();
				}
			}
		}
		if (walking){
			walkHorse.SetActive(true);
			idleHorse.SetActive(false);
			float walkSpeed = 1;
			if (callingAnimal){
				walkSpeed=3;
			}
			transform.position+=transform.forward*Time.deltaTime*walkSpeed;
			// During a call, reaching the start point turns the animal to its start rotation.
			// During a wander, it goes back to idling.
			if (Vector3.Distance(transform.position,walkTo)<0.5f){
				if (callingAnimal){
					targetRotation=startRotation;
					rotating=true;
					animalReturned=true;
					walking=false;
				}else{
					StopAllCoroutines();
					StartCoroutine("Wait");
				}
			}
		}else{
			idleHorse.SetActive(true);
			walkHorse.SetActive(false);
		}
		// isFading makes Fade start only once, even though flyAway stays true.
		if (flyAway&&!isFading){
			isFading=true;
			Fade();
		}
		// Load level after fade out
		if (fadeScreen.opacity>=0.95){
			Application.LoadLevel("fly");
		}
	}
	// Fade animation method
	void Fade(){
		fadeScreen.setEnabled(true);
		fadeScreen.fadeTo(1f, .75f);
	}
}
