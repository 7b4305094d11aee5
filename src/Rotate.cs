/*
 * Rotates the object each frame by rotation, read as degrees per second on each local axis, using
 * the smoothed frame time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
    public Vector3 rotation;

	void Start () {
	}
	
	void Update () {
        transform.Rotate(rotation.x* Time.smoothDeltaTime, rotation.y * Time.smoothDeltaTime, rotation.z * Time.smoothDeltaTime);
	}
}
