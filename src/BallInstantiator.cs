/*
 * Runs a ball-slicing game scene. Each frame it turns mouse or touch input into positions for the
 * LeadDestroyers. Until gameOver is set, it launches a random ball from ballsPool every
 * instantiateInterval seconds. After that it shows the game-over text, sound and retry/quit
 * objects once. Other scripts set gameOver and start the Blast coroutine, which plays a sound and
 * shows a pooled particle for particleLifeTime. After gameOver, OnGUI fetches a score list through
 * getScore and draws it. It also lets the player send a nick and LeadDestroyer.score through
 * postScore, and keeps the nick in a text file under persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

/// <summary>
/// Start hands ballTypes and eachBallCount together to ballsPool.AddObjects, and Update picks one
/// ballTypes entry at random for each launch.
/// </summary>
[System.Serializable]
public class Balls{
	public Transform[] ballTypes;
	public int[] eachBallCount;
}

/// <summary>
/// PlaySwipe and Blast pick one clip at random from these arrays. Each array must hold at least one
/// clip before its sound is played, because the random index is used directly.
/// </summary>
[System.Serializable]
public class Sounds{
	public AudioClip[] swipeSounds;
	public AudioClip[] blastSounds;	
	public AudioClip[] explosionSounds;		
}

/// <summary>
/// Blast uses these particles for the "ball" case.
/// </summary>
[System.Serializable]
public class BallBlastParticles{
	public Transform[] particleType;
	public int[] eachParticleCount;
}

/// <summary>
/// Blast uses these particles for the "grenade" case.
/// </summary>
[System.Serializable]
public class ExplosionParticles{
	public Transform[] particleType;
	public int[] eachParticleCount;
}

[System.Serializable]
public class BallInstantiator : MonoBehaviour {

	/// <summary>
	/// Selects, in Update, between multi-touch tracking across LeadDestroyers and a single mouse
	/// pointer that drives only LeadDestroyers[0].
	/// </summary>
	public bool forTouchDevice = false;
	/// <summary>
	/// When true, Start builds no pools and Update launches no balls and shows no game-over UI.
	/// Destroyer reads it to decide whether Quit exits the application.
	/// </summary>
	public bool inMenu = false;
	public Transform ballInstantiator;
	/// <summary>
	/// On touch devices, touch index i claims LeadDestroyers[i]. Mouse mode reads element 0, so the
	/// list must not be empty.
	/// </summary>
	public List<LeadDestroyer> LeadDestroyers;
	public Balls balls;
	public BallBlastParticles ballBlastParticles;
	public ExplosionParticles explosionParticles;
	public Sounds sounds;
	public float particleLifeTime = 0.5f;
	public float instantiateInterval = 1.0f;
	public float upForceMin = 9.0f;
	public float upForceMax = 11.0f;
	/// <summary>
	/// The launch direction is (x, 1, 0) with x drawn between -minAngle and maxAngle, so with both
	/// at 0.2 the sideways part stays within 0.2 of the upward unit.
	/// </summary>
	public float minAngle = 0.2f;
	public float maxAngle = 0.2f;
	public float rotationSpeed = 10f;
	/// <summary>
	/// Measured in screen pixels, because it is compared against touch.position and
	/// Input.mousePosition.
	/// </summary>
	public float swipeDistance = 50f;
	public GUIText gameOverText;
	public AudioClip gameOverSound;

	public GameObject play;
	public GameObject retry;
	public GameObject quit;
	
	private AudioSource swipeAudioSource;
	private AudioSource blastAudioSource;

	/// <summary>
	/// Accumulates Time.deltaTime and resets to 0 after each launch.
	/// </summary>
	private float timer;
    private RaycastHit hit;
	private Camera cam;
	private Ray ray;

	/// <summary>
	/// Screen position where the last swipe sound was triggered; the touch and mouse paths share
	/// it.
	/// </summary>
	private Vector3 lastSlicePosition;
	
	/// <summary>
	/// The LeadDestroyer whose lastFingerID matches the touch being handled; it keeps its earlier
	/// value when no destroyer matches.
	/// </summary>
	private LeadDestroyer destroyer;
	
	/// <summary>
	/// Public so Destroyer and Floor can fetch this same pool in their Start.
	/// </summary>
	[System.NonSerialized]
	public PoolingManager ballsPool = new PoolingManager();
	
	private PoolingManager ballBlastParticlesPool = new PoolingManager();
	private PoolingManager explosionParticlesPool = new PoolingManager();
	
	/// <summary>
	/// Destroyer sets this on a grenade hit and Floor sets it after enough falls; it stops launches
	/// and opens the score UI.
	/// </summary>
	[System.NonSerialized]
	public bool gameOver = false;
	
	/// <summary>
	/// Makes the game-over text, sound and buttons run on one frame only.
	/// </summary>
	private bool soundPlayed = false;
	
private string url_skor_ekle = "http://highscore.example/add_high.php?";
	
	private string url_liste_al = "http://highscore.example/get_high.php?";
	/// <summary>
	/// Holds the nick: checkFile loads it, the OnGUI text field edits it, and Send writes it back
	/// to the file.
	/// </summary>
	private string stringToEdit = "Nick"; 
	private string fileName = "my_file.txt";
	public Vector2 scrollViewVector = new Vector2 (400,300);
	/// <summary>
	/// Raw response from getScore, with records separated by ';' and fields by ','.
	/// </summary>
	public string highScoreText = string.Empty;
	/// <summary>
	/// Set true as soon as a request starts, so repeated OnGUI calls start no more requests. It is
	/// reset to false on error, so the next OnGUI call retries.
	/// </summary>
	public bool highScoreGetted = false;
	public Font my_font;
	public GUIText scoreAddedText;
	/// <summary>
	/// Once true, OnGUI enables scoreAddedText.
	/// </summary>
	private bool scoreAdded = false;
	
	void Start () {
		
		scoreAdded=false;
		
		scoreAddedText.enabled=false;
		
		 // fileName must point at the persistent path before checkFile reads or creates it.
		 fileName = Application.persistentDataPath + "/my_file.txt";
		 Debug.Log(fileName);

		
		highScoreText = string.Empty;
		stringToEdit = "Nick";
		
		
		highScoreGetted = false;
		checkFile();
		
		// Separate sources keep a playing swipe clip, which PlaySwipe never interrupts, from
		// blocking the PlayOneShot blast and game-over sounds.
		swipeAudioSource = gameObject.AddComponent<AudioSource>();
		blastAudioSource = gameObject.AddComponent<AudioSource>();
		
		if(!inMenu){
			ballsPool.AddObjects(balls.ballTypes, balls.eachBallCount);	
			ballBlastParticlesPool.AddObjects(ballBlastParticles.particleType, ballBlastParticles.eachParticleCount);		
			explosionParticlesPool.AddObjects(explosionParticles.particleType, explosionParticles.eachParticleCount);
		}
		
		cam = Camera.main;
		
	}
	
	
	/// <summary>
	/// Loads the saved nick into stringToEdit and trims the newline that WriteLine added. If no
	/// file exists, it writes the default nick and leaves stringToEdit as Start set it.
	/// </summary>
	public void checkFile(){
		if(System.IO.File.Exists(fileName)){
			Debug.Log ("Dosya Var");
			stringToEdit = System.IO.File.ReadAllText(fileName).TrimEnd('\r', '\n');
		}
		else{
			
			Debug.Log("Dosya Yok");
         System.IO.StreamWriter sw = System.IO.File.CreateText(fileName);
		 sw.WriteLine("Nick");
         sw.Close();
			
		}
		
	}
	
	/// <summary>
	/// Rewrites the nick file by deleting it and writing newNick. It does this only when the file
	/// already exists, which checkFile in Start arranges.
	/// </summary>
	public void createOrChangeFile(object newNick){
		if(System.IO.File.Exists(fileName)){
			
			Debug.Log ("createOrChangeFile Dosya Var");
			System.IO.File.Delete(fileName);
				Debug.Log (" createOrChangeFile Dosya Yok");
        	 System.IO.StreamWriter sw = System.IO.File.CreateText(fileName);
			 sw.WriteLine(newNick);
        	 sw.Close();
		}
	}
	

	void Update () {

		if(forTouchDevice){	
			// Each touch first looks up the destroyer already bound to its fingerId, then handles
			// its phase.
			for(var i=0; i < Input.touchCount; i++){
				var touch = Input.GetTouch(i);
				 for(var f=0; f < LeadDestroyers.Count; f++){
					if(LeadDestroyers[f].lastFingerID == touch.fingerId)
						destroyer = LeadDestroyers[f];
				 }
				
				ray = cam.ScreenPointToRay(touch.position); 

				if (touch.phase == TouchPhase.Began){
					// A new touch at index i claims LeadDestroyers[i] if one exists: it records
					// the fingerId, moves the destroyer to the raycast hit with z flattened to 0
					// and shows its trail. With more touches than destroyers, the last destroyer
					// is rebound to the newest finger instead.
					if(i < LeadDestroyers.Count && (LeadDestroyers[i].lastFingerID == -1 || LeadDestroyers[i].lastFingerID != touch.fingerId)){
						LeadDestroyers[i].lastFingerID = touch.fingerId;
						if(Physics.Raycast (ray, out hit, 1000)){
							LeadDestroyers[i].position = new Vector3(hit.point.x, hit.point.y, 0);
							LeadDestroyers[i].ResetPosition(new Vector3(hit.point.x, hit.point.y, 0));
						}
						LeadDestroyers[i].GetComponent<TrailRenderer>().enabled = true;
					}
					else{
						if(i >= LeadDestroyers.Count){
							LeadDestroyers[LeadDestroyers.Count-1].lastFingerID = touch.fingerId;
						}
					}
				}
				
				// A moving finger activates its destroyer and follows the raycast hit. It plays a
				// swipe sound once it has travelled more than swipeDistance pixels since the last
				// one.
				if (touch.phase == TouchPhase.Moved && destroyer.lastFingerID == touch.fingerId){
					if (!destroyer.isActive)
						destroyer.Activate();
					if(Vector3.Distance(touch.position, lastSlicePosition) > swipeDistance){
						PlaySwipe();
						lastSlicePosition = touch.position;
					}
					if(Physics.Raycast (ray, out hit, 1000))					
						destroyer.position = new Vector3(hit.point.x, hit.point.y, 0);
				}	 
				
				// A finger held still deactivates its destroyer until it moves again, when the
				// Moved branch reactivates it.
				if (touch.phase == TouchPhase.Stationary && destroyer.lastFingerID == touch.fingerId){
					if (destroyer.isActive)
						destroyer.Deactivate();
				}
				
				// When a finger lifts while more fingers are down than there are destroyers, the
				// last destroyer moves to the touch at index touchCount-2. For example, 3
				// destroyers and 4 touches hand it to touch 2. Otherwise the destroyer is unbound
				// with -1, deactivated and its trail hidden.
				if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && destroyer.lastFingerID == touch.fingerId){
					if(destroyer.lastFingerID == touch.fingerId){
						if(Input.touchCount > LeadDestroyers.Count){
							LeadDestroyers[LeadDestroyers.Count-1].lastFingerID = Input.GetTouch(Input.touchCount-2).fingerId;
						}
						else{
							destroyer.lastFingerID = -1;
							destroyer.Deactivate();
							destroyer.GetComponent<TrailRenderer>().enabled = false;
						}
					}
				}	
				
			}
			
		}
		else{
			// Mouse mode: a press activates LeadDestroyers[0] and jumps it to the hit point,
			// holding drags it, and release hides the trail and deactivates it.
			ray = cam.ScreenPointToRay(Input.mousePosition); 
						
			if(Input.GetMouseButtonDown(0)){
				LeadDestroyers[0].Activate();
				if(Physics.Raycast (ray, out hit, 1000))
					LeadDestroyers[0].ResetPosition(new Vector3(hit.point.x, hit.point.y, 0));
				
				LeadDestroyers[0].GetComponent<TrailRenderer>().enabled = true;
			}
			
			if(Input.GetMouseButton(0)){

				if(Vector3.Distance(Input.mousePosition, lastSlicePosition) > swipeDistance){
					PlaySwipe();
					lastSlicePosition = Input.mousePosition;
				}
				if(Physics.Raycast (ray, out hit, 1000))					
					LeadDestroyers[0].position = new Vector3(hit.point.x, hit.point.y, 0);
			}
			
			if(Input.GetMouseButtonUp(0)){
				LeadDestroyers[0].GetComponent<TrailRenderer>().enabled = false;
				LeadDestroyers[0].Deactivate();
			}
			
			
		}
		
		
		
		if(!gameOver && !inMenu){
			 timer += Time.deltaTime;
             // Once timer reaches instantiateInterval, a random prefab comes from ballsPool. Its
             // velocity is cleared so the impulse below alone sets its speed.
             if ( timer >= instantiateInterval )
             {
               Transform ball = ballsPool.Instantiate(balls.ballTypes[Random.Range(0, balls.ballTypes.Length)]);
				ball.rigidbody.velocity = Vector3.zero;
                // x spans the ballInstantiator collider's bounds; y and z come from the
                // ballInstantiator transform.
                ball.position = new Vector3(Random.Range(ballInstantiator.collider.bounds.min.x, ballInstantiator.collider.bounds.max.x), ballInstantiator.position.y, ballInstantiator.position.z);
            	// The direction is scaled by a random force between upForceMin and upForceMax. For
            	// example, x = 0.1 and force 10 give an impulse of (1, 10, 0).
            	ball.rigidbody.AddForce(new Vector3(Random.Range(-minAngle, maxAngle), 1, 0) * Random.Range(upForceMin, upForceMax), ForceMode.Impulse);
				
				// Integer Random.Range excludes the upper bound, so this yields -1 or 0. Turning 0
				// into 1 gives a spin of rotationSpeed in either direction.
				var randomNum = Random.Range(-1, 1);
				if(randomNum == 0)
					randomNum = 1;
				
				ball.rigidbody.AddTorque(Vector3.forward*rotationSpeed*randomNum, ForceMode.Impulse);
                 timer = 0;
             }
		}
		else if(!inMenu && !soundPlayed){
			gameOverText.enabled = true;
			blastAudioSource.PlayOneShot(gameOverSound);
			retry.SetActiveRecursively(true);
			quit.SetActiveRecursively(true);
			soundPlayed = true;
		}

	}
	
	/// <summary>
	/// Starts a random swipe clip only when none is playing, so fast swipes do not restart or stack
	/// the sound.
	/// </summary>
	public void PlaySwipe(){
		if(!swipeAudioSource.isPlaying){
			swipeAudioSource.clip = sounds.swipeSounds[Random.Range(0, sounds.swipeSounds.Length)];
			swipeAudioSource.Play();
		}
	}
	
	
	/// <summary>
	/// Destroyer runs this as a coroutine. "ball" and "grenade" each play a random clip, place a
	/// particle from their pool at objectPosition, wait particleLifeTime, then pass it to that
	/// pool's Destroy. Any other blastType does nothing.
	/// </summary>
	public IEnumerator Blast(string blastType, Vector3 objectPosition){
		
		switch(blastType){
			case "ball":
				blastAudioSource.PlayOneShot(sounds.blastSounds[Random.Range(0, sounds.blastSounds.Length)]);
				var ballBlastParticle = ballBlastParticlesPool.Instantiate(ballBlastParticles.particleType[Random.Range(0, ballBlastParticles.particleType.Length)]);
				ballBlastParticle.position=objectPosition;
				yield return new WaitForSeconds(particleLifeTime);
				ballBlastParticlesPool.Destroy(ballBlastParticle.transform);
				break;

			
			case "grenade":
				blastAudioSource.PlayOneShot(sounds.explosionSounds[Random.Range(0, sounds.explosionSounds.Length)]);
				var particle = explosionParticlesPool.Instantiate(explosionParticles.particleType[Random.Range(0, explosionParticles.particleType.Length)]);
				particle.position=objectPosition;
				yield return new WaitForSeconds(particleLifeTime);
				explosionParticlesPool.Destroy(particle.transform);
				break;
		}
			
	}
	
	/// <summary>
	/// Draws the score list, nick field and Send button only after gameOver. OnGUI can run several
	/// times per frame, so getScore starts only while highScoreGetted is false.
	/// </summary>
	void OnGUI () {
		
		if(gameOver==true){
			
		
			if(scoreAdded==true)
				scoreAddedText.enabled=true;
			
				int positionCountY=10;
		   		GUI.backgroundColor= Color.white;
				GUI.color = Color.white;
				
				
			    GUI.skin.font=my_font;
				GUI.Label(new Rect(Screen.width/2-50, 60, 150, 80),"HIGH SCORES");
			
		   scrollViewVector =
				 GUI.BeginScrollView (
 			      new Rect (Screen.width/4, 90, 500, 200),
			
				   scrollViewVector,
 			       new Rect (0,0, 400, 400));
		   Debug.Log(scrollViewVector);
		   GUI.Label(new Rect(0, positionCountY, 400, 400), string.Empty);
		
			    if (!highScoreGetted){
					Debug.Log("GetScore Fonk");
			        StartCoroutine(getScore("25"));
				}
			
			    // The last piece after the final ';' is skipped, so "a,10,x;b,5,y;" gives two
			    // rows. Each row needs three fields and shows field 0, field 2 uppercased, then
			    // field 1. For example, "a,10,x" becomes "1- a X 10", with rows spaced 40 pixels
			    // apart.
			    string[] highScores = highScoreText.Split(';');
			    for (int i = 0; i < highScores.Length - 1; i++){
				    #region scoreDraw
				    string currentScore = highScores[i];
				Debug.Log("currentScore : "+currentScore);
				    string[] componentsOfScore = currentScore.Split(',');
				    var my_str =string.Empty+(i+1)+"- "+componentsOfScore[0]+"           "+componentsOfScore[2].ToUpper()+"            "+componentsOfScore[1];
				    GUI.Label(new Rect(0, positionCountY, 400, 30), my_str);
				    positionCountY=positionCountY+40;
					#endregion
			    }
				
			
				GUI.EndScrollView ();
			
				
				
				
				// Limits the nick to 25 characters; assigning the result back each call keeps the
				// player's edits.
				stringToEdit = GUI.TextField (new Rect (8, 160,100,50),stringToEdit, 25);
				
				// Send saves the nick to the file and posts it with LeadDestroyer.score and the
				// platform name; each press starts a new post.
				if (GUI.Button (new Rect (113, 160, 80, 50), "Send")){
					scoreAdded=true;
					scoreAddedText.text="Sending..";
					Debug.Log("Skor : "+LeadDestroyer.score.ToString());
					createOrChangeFile(stringToEdit);
					StartCoroutine(postScore(stringToEdit,LeadDestroyer.score.ToString(),Application.platform.ToString()));
				}
				
		 }
	}
	
	
	
	
	/// <summary>
	/// Requests count entries. highScoreGetted is set before waiting so OnGUI starts no duplicate.
	/// On error it is cleared, so another request follows, and the error message goes to
	/// scoreAddedText.
	/// </summary>
	public IEnumerator getScore(object count){
		 highScoreGetted = true;
		
		 var highscore_url = url_liste_al+"count="+count;
		Debug.Log("getScore url_liste_al"+highscore_url);
		 var hs_post = new WWW (highscore_url);
		yield return hs_post; // Wait until the download is done
		if (!string.IsNullOrEmpty (hs_post.error)) {
		    Debug.LogError ("There was an error posting the high score: " + hs_post.error);
		    highScoreGetted = false;
			scoreAddedText.text="Internet Connection Error!";
		}else {
			Debug.Log("highScoreText Başarılı");
			Debug.Log(hs_post.text);
			highScoreText = hs_post.text;
			highScoreGetted = true;
		}
		
	}
	
	 public IEnumerator postScore(object ad, object skor, object cihaz) {
		
		// A null or empty name becomes "no_name". The name is URL-escaped, while score and device
		// are appended as given.
		if(ad==null ||  string.Empty.Equals(ad))
			ad="no_name";
		
		 var highscore_url = url_skor_ekle+"ad="+WWW.EscapeURL(ad as string) +"&puan="+ skor+"&cihaz="+cihaz;
		 var hs_post = new WWW (highscore_url);
		 yield return hs_post; // Wait until the download is done
		if (!string.IsNullOrEmpty (hs_post.error)) {
		    Debug.LogError ("There was an error posting the high score: " + hs_post.error);
			scoreAdded=true;
			scoreAddedText.text="Failed..Try Again!";
		}else{
			scoreAddedText.text="Score Added!!";
			Debug.Log("Başarılı");
			Debug.Log(hs_post.text);
		}
	}
	
	
	
}
