/*
 * Swaps this object's main texture as the shared score climbs, one texture per 50 points.
 */
using UnityEngine;

[System.Serializable]
public class textureChanger : MonoBehaviour
{
public Texture[] textures;
private Texture selectedTexture;
	
private int lastScore;

public void Start()
{
	lastScore = 0;
	
	selectedTexture = textures[0];
	gameObject.renderer.material.mainTexture = selectedTexture;
}

public void Update()
{
	int score = LeadDestroyer.getScore();
	// Only runs when the score changed since the last check.
	if (score != lastScore)
	{
		lastScore = score;
		//change background
		int gecici = lastScore/50;
		
		// Integer division picks the index, e.g. score 120 gives 2; past the last texture it falls
		// back to the first.
		if (gecici >= textures.Length)
			gecici = 0;
		selectedTexture = textures[gecici];
		
		Debug.Log(gecici);
		
		if (gameObject.renderer.material.mainTexture!=selectedTexture)
			gameObject.renderer.material.mainTexture = selectedTexture;
	}
}
}
