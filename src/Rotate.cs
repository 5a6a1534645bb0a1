using UnityEngine;

[System.Serializable]
public class Rotate : MonoBehaviour
{

//rotate around an axis in specified direction
public Vector3 rotationAxis = Vector3.up;
public float speed = 2.0f;

private Transform tr;

public void Start () {
	tr = GetComponent<Transform>();
} 

public void Update () {
	// Turns speed degrees per frame, so the rate depends on frame rate.
	tr.Rotate (rotationAxis * speed, Space.World);
} 

}
