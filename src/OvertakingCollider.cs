/*
 * Counts traffic vehicles passed by this trigger. Each traffic object that enters is stored with
 * its entry position, and on exit the stored and exit positions are compared. An overtake is
 * reported to the game script when the exit z is greater than the entry z, and that z change is
 * larger than the x and y changes combined. The entry is then removed, and StopOvertaking discards
 * all pending entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class OvertakeObject {

	public int ID;
	public Vector3 position;
	
	public OvertakeObject (int ID, Vector3 position) {
		this.ID = ID;
		this.position = position;
	}
}

public class OvertakingCollider : MonoBehaviour {

	/// <summary>
	/// Pending entries, one per traffic instance ID; StartOvertake never adds a second entry for an
	/// ID already present.
	/// </summary>
	List<OvertakeObject> enteringCollision;
	
	void Awake () {
		enteringCollision = new List<OvertakeObject>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter (Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("traffic")){
			StartOvertake(other.gameObject.GetInstanceID(), other.transform.position);
		}
	}
	
	void OnTriggerExit (Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("traffic")){
			Overtake(other.gameObject.GetInstanceID(), other.transform.position);
		}
	}
	
	void Overtake (int overtakeID, Vector3 overtakePosition) {
		
		int deleteIndex = -1;
		for (int i= 0; i < enteringCollision.Count; i++) {
			if(enteringCollision[i].ID == overtakeID){
				// Differences are entry minus exit. Example: entry (1, 0, 10) and exit (1.5, 0,
				// 14) give x −0.5 and z −4, and 0.5 < 4, so this counts as an overtake.
				float xValue = enteringCollision[i].position.x - overtakePosition.x;
				float yValue = enteringCollision[i].position.y - overtakePosition.y;
				float zValue = enteringCollision[i].position.z - overtakePosition.z;
				
				if(zValue < 0 && (Mathf.Abs(xValue) + Mathf.Abs(yValue) < Mathf.Abs(zValue))){
					GameController.i.gameScript.Overtake();	
				}
				
				deleteIndex = i;
				// Setting i to Count ends the loop after the first match.
				i = enteringCollision.Count;
			}
		}
		// An exit with no matching entry changes nothing.
		if(deleteIndex != -1){
			enteringCollision.RemoveAt(deleteIndex);
		}
	}
	
	void StartOvertake (int overtakeID, Vector3 overtakePosition) {
		
		int deleteIndex = -1;
		for (int i= 0; i < enteringCollision.Count; i++) {
			if(enteringCollision[i].ID == overtakeID){
				deleteIndex = i;
				i = enteringCollision.Count;
			}
		}
		if(deleteIndex == -1){
			enteringCollision.Add(new OvertakeObject(overtakeID, overtakePosition));
		}
	}
	
	public void StopOvertaking () {
		// After clearing, objects that are still inside the trigger are not counted when they
		// leave.
		enteringCollision.Clear();
	}
}
