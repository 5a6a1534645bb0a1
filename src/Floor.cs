/*
 * Counts non-grenade objects that reach the floor trigger, shows how many falls remain, and sets
 * BallInstantiator.gameOver once maxFallCount is reached. Every entering object, grenade or not,
 * is passed to ballsPool.Destroy.
 */
using UnityEngine;

[System.Serializable]
public class Floor : MonoBehaviour {

	public int maxFallCount = 3;
	
	private BallInstantiator ballInstantiator;
	private PoolingManager ballsPool;
	
	private int fallenBallCount = 0;
	
	public GUIText fallenText;
	
	void Start () {
		fallenText.text = "Ball : "+maxFallCount;
		ballInstantiator = GameObject.Find("Ball Instantiator").GetComponent<BallInstantiator>();
		ballsPool = ballInstantiator.ballsPool;
	}
	
	void OnTriggerEnter(Collider col) {
		
		if(col.tag != "Grenade"){
			fallenBallCount++;
			var leftCount = maxFallCount - fallenBallCount;
			// Clamped so further falls show 0; with maxFallCount 3, a fourth fall gives -1, which
			// shows as 0.
			if(leftCount < 0){
				leftCount = 0;
			}
			fallenText.text = "Ball : "+leftCount;
			if(fallenBallCount >= maxFallCount)
				ballInstantiator.gameOver = true;
		}
			ballsPool.Destroy(col.gameObject.transform);
			
	}
	
	void onGUI () {

	}
}
