/*
 * Turns a moving point into a ball destroyer. It keeps its transform at the public position and
 * drags a chain of trigger spheres behind it. When it touches a pooled ball, it adds to a static
 * score, starts a blast through the BallInstantiator and returns the ball to its pool. Colliders
 * tagged Play, Retry or Quit load a level or quit once their blast finishes. Start must run before
 * Update, ResetPosition, Activate or Deactivate, because it creates the spheres and caches the
 * transform those methods use.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LeadDestroyer : MonoBehaviour
{
	[System.NonSerialized]
	public static int score = 0;
	
	private GUIText scoreText;

	public bool showDestroyerSpheres;
	public int destroyerSphereCount = 3;
	public float destroyerSpheresRadius = 0.5f;
	public float destroyerSpheresSpeed = 25f;
	private GameObject[] spheres;

	private Transform destroyerTR;

	private BallInstantiator ballInstantiator;
	private PoolingManager ballsPool;

	[System.NonSerialized]
	public string lastID;
	[System.NonSerialized]
	public int lastFingerID = -1;
	[System.NonSerialized]
	public bool isActive;
	[System.NonSerialized]
	public Vector3 position;
	
	public static int getScore()
	{
		return score;
	}
	               
	public void Start()
	{
		score = 0;
		ballInstantiator = GameObject.Find("Ball Instantiator").GetComponent<BallInstantiator>();
		ballsPool = ballInstantiator.ballsPool;
		scoreText = GameObject.Find("ScoreText").GetComponent<GUIText>();
		
		//create destroyer spheres
		spheres = new GameObject[destroyerSphereCount];
		// Each sphere starts at the destroyer's position on the Destroyer layer with a Destroyer
		// component, as a trigger scaled to destroyerSpheresRadius, and is hidden when
		// showDestroyerSpheres is off.
		for (int x = 0; x < destroyerSphereCount; x++)
		{
			spheres[x] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			spheres[x].transform.position = transform.position;
			spheres[x].layer = LayerMask.NameToLayer("Destroyer");
			spheres[x].AddComponent<Destroyer>();
			spheres[x].collider.isTrigger = true;
			spheres[x].transform.localScale = new Vector3(destroyerSpheresRadius, destroyerSpheresRadius, destroyerSpheresRadius);
			if (!showDestroyerSpheres)
				spheres[x].renderer.enabled = false;
		}
		
		//hide or display destroyer
		if (!showDestroyerSpheres)
			renderer.enabled = false;
		
		//position destroyer transform
		destroyerTR = GetComponent<Transform>();
		destroyerTR.localScale = new Vector3(destroyerSpheresRadius, destroyerSpheresRadius, destroyerSpheresRadius);
		// Update copies position onto the transform every frame, so it must begin equal to the
		// current transform position or the destroyer would jump.
		position = destroyerTR.position;
	}

	public IEnumerator OnTriggerEnter (Collider col)
	{
		if (isActive)
		{
			if (col.name != lastID) //don't count multiple collisions with one ball
			{
				//update score and display
				if(ballInstantiator.gameOver == false && ballInstantiator.inMenu == false)
				{
					// Points per tag are Beachball 5, Football and Basketball 10, Rugbyball 15 and
					// Tennisball 20; a Grenade adds nothing and sets gameOver instead.
					if (col.collider.tag == "Football")
						score += 10;
					if (col.collider.tag == "Basketball")
						score += 10;
					if (col.collider.tag == "Rugbyball")
						score += 15;
					if (col.collider.tag == "Tennisball")
						score += 20;
					if (col.collider.tag == "Beachball")
						score += 5;
					if (col.collider.tag == "Grenade")
					{
						//don't count grenade's points
						StartCoroutine( ballInstantiator.Blast("grenade", col.transform.position) );
						ballInstantiator.gameOver = true;
					}
					else
						StartCoroutine( ballInstantiator.Blast("ball", col.transform.position) );
					// Returning the ball to the pool and refreshing the text happen only while
					// neither gameOver nor inMenu is set.
					ballsPool.Destroy(col.gameObject.transform);
					scoreText.text = "SCORE: " + score;
				}
				
				// Recorded even outside play, so further contacts with the same object are ignored
				// until its name changes.
				lastID = col.name;
				
			    	if (col.collider.tag == "Play")
			    	{
			    		ballInstantiator.play.SetActive(false);
			    		// Yielding on the blast lets it finish before the scene changes; Play
			    		// loads the next build index, Retry reloads the current one, and Quit
			    		// quits from the menu or else loads level 0.
			    		yield return StartCoroutine( ballInstantiator.Blast("ball", col.transform.position) );
						Application.LoadLevel(Application.loadedLevel + 1);
					}
					else if (col.collider.tag == "Retry")
					{
						ballInstantiator.retry.SetActive(false);
			    		yield return StartCoroutine( ballInstantiator.Blast("ball", col.transform.position) );
						Application.LoadLevel(Application.loadedLevel);
					}
					else if (col.collider.tag == "Quit")
					{
						ballInstantiator.quit.SetActive(false);
			    		yield return StartCoroutine( ballInstantiator.Blast("grenade", col.transform.position) );
			    		if (ballInstantiator.inMenu)
							Application.Quit();
						else
							Application.LoadLevel(0);
					}
				    else
				    {
						yield return new WaitForSeconds(0.5f); //wait half a second
						// Pooled balls are named with their numeric instance ID, so adding 1 gives
						// a name that no longer matches lastID and a later contact with the same
						// ball counts again, e.g. 4012 becomes 4013.
						col.name = string.Empty + ( int.Parse(col.name) + 1 ); //so next ball can be destroyed
					}
			}
		}
	}

	public void Update()
	{	
		destroyerTR.position = position;
		
		//move spheres nicely
		spheres[0].transform.position = Vector3.Lerp(spheres[0].transform.position, destroyerTR.position, destroyerSpheresSpeed*Time.deltaTime);
		// Each sphere moves the fraction speed*deltaTime of the way toward the one ahead, the
		// first toward the destroyer, so they trail as a chain; at speed 25 and 0.02 s frames that
		// fraction is 0.5.
		for (int x = 1; x < destroyerSphereCount; x++)
			spheres[x].transform.position = Vector3.Lerp(spheres[x].transform.position, spheres[x-1].transform.position, destroyerSpheresSpeed*Time.deltaTime);
	}

	public void ResetPosition(Vector3 position)
	{						
		this.position = position;
		// Snaps the destroyer and every sphere together so the chain does not glide from its old
		// place.
		destroyerTR.position = position;
		for (int x = 0; x < destroyerSphereCount; x++)
			spheres[x].transform.position = destroyerTR.position;
	}

	public void Activate()
	{
		isActive = true;
		for (int x = 0; x < destroyerSphereCount; x++)
			spheres[x].GetComponent<Destroyer>().isActive = true;
	}

	public void Deactivate()
	{
		isActive = false;
		for (int x = 0; x < destroyerSphereCount; x++)
			spheres[x].GetComponent<Destroyer>().isActive = false;
	}

}
