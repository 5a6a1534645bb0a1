/*
 * Keeps inactive prefab copies in a list for reuse. AddObjects prefills count[x] copies of
 * balls[x], Instantiate hands out a random inactive one, and Destroy deactivates an object and
 * puts it back. Every copy is named by its numeric instance ID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PoolingManager {

	List<Transform> availableObjects = new List<Transform>();
		
	public virtual void AddObjects(Transform[] balls, int[] count)
	{	 
		for (int x = 0; x < balls.Length; x++)
		{
			for (int y = 0; y < count[x]; y++)
			{
				Transform t = UnityEngine.Object.Instantiate(balls[x]) as Transform;			
				t.name = String.Empty + t.GetInstanceID();
				availableObjects.Add(t);
				t.gameObject.SetActive(false);
			}
		}
	}
	
	public virtual Transform Instantiate(Transform obj)
	{
		if (availableObjects.Count > 0)
		{
			int i = UnityEngine.Random.Range(0, availableObjects.Count);
			Transform t = availableObjects[i];
			// While the list is non-empty the result ignores obj; obj is cloned only when the pool
			// is empty, and that clone joins the list once passed to Destroy.
			availableObjects.Remove(availableObjects[i]);
			t.gameObject.SetActive(true);
			return t;
		}
		else
		{
			Transform t = UnityEngine.Object.Instantiate(obj) as Transform;
			t.name = String.Empty + t.GetInstanceID();
			return t;
		}
	}
	
	public virtual void Destroy(Transform obj)
	{
		obj.gameObject.SetActive(false);
		availableObjects.Add(obj);
	}
}
