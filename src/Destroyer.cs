/*
 * Scores a ball when an active destroyer trigger touches it, and handles the menu objects tagged
 * Play, Retry and Quit. Start finds its collaborators by object name, so "Ball Instantiator",
 * "Lead Destroyer" and "ScoreText" must exist in the scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Destroyer : MonoBehaviour {

	private GUIText scoreText;

	[System.NonSerialized]
	public bool isActive = false;
	
	private BallInstantiator ballInstantiator;
	
	private PoolingManager ballsPool;
	
	private LeadDestroyer leadDestroyer;
	
	void Start () {
		ballInstantiator = GameObject.Find("Ball Instantiator").GetComponent<BallInstantiator>();
		leadDestroyer = GameObject.Find("Lead Destroyer").GetComponent<LeadDestroyer>();
		ballsPool = ballInstantiator.ballsPool;
		scoreText = GameObject.Find("ScoreText").GetComponent<GUIText>();
	}

	IEnumerator OnTriggerEnter(Collider col) {
		// Skips colliders whose name equals the LeadDestroyer's lastID, so one object is not
		// scored twice in a row.
		if(isActive && col.name != leadDestroyer.lastID){

		if(!ballInstantiator.gameOver && !ballInstantiator.inMenu){
				// Points depend on the tag: 5, 10, 15 or 20. A grenade instead ends the game with
				// an explosion.
				if(col.collider.tag == "Football")
					LeadDestroyer.score += 10;
				if(col.collider.tag == "Basketball")
					LeadDestroyer.score += 10;
				if(col.collider.tag == "Rugbyball")
					LeadDestroyer.score += 15;
				if(col.collider.tag == "Tennisball")
					LeadDestroyer.score += 20;
				if(col.collider.tag == "Beachball")
					LeadDestroyer.score += 5;
				
			
				if(col.collider.tag == "Grenade"){
					StartCoroutine(ballInstantiator.Blast("grenade", col.transform.position));
					ballInstantiator.gameOver = true;
				}
				else
					StartCoroutine(ballInstantiator.Blast("ball", col.transform.position));
				
				ballsPool.Destroy(col.gameObject.transform);
				scoreText.text = "SCORE: "+ LeadDestroyer.score;
		}
			leadDestroyer.lastID = col.name;
		
			// Menu objects hide themselves and wait for their blast to finish before loading the
			// next level, reloading the current one, or quitting or returning to level 0.
			if(col.collider.tag == "Play"){
				ballInstantiator.play.SetActive(false);
				yield return StartCoroutine(ballInstantiator.Blast("ball", col.transform.position));
				Application.LoadLevel(Application.loadedLevel+1);
			}
			else if(col.collider.tag == "Retry"){
				ballInstantiator.retry.SetActive(false);
				yield return StartCoroutine(ballInstantiator.Blast("ball", col.transform.position));
				Application.LoadLevel(Application.loadedLevel);
			}
			else if(col.collider.tag == "Quit"){
				ballInstantiator.quit.SetActive(false);
				yield return StartCoroutine(ballInstantiator.Blast("grenade", col.transform.position));
				if(ballInstantiator.inMenu)
					Application.Quit();
				else
					Application.LoadLevel(0);
			}
			else{
				yield return new WaitForSeconds(0.5f);
				// Collider names must be integers here; "7" becomes "8" after half a second, so a
				// later hit no longer matches lastID.
				col.name = string.Empty+(int.Parse(col.name)+1);
			}
		}
	}
}
