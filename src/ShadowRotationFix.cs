/*
 * Each frame keeps the object pitched at 270 degrees with no roll, while copying only its parent's
 * world yaw.
 */
using UnityEngine;

public class ShadowRotationFix : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
        transform.eulerAngles = new Vector3(270, transform.parent.transform.eulerAngles.y, 0);
    }
}
