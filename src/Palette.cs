using UnityEngine;

/// <summary>
/// Palette panel with only the base show/hide behaviour.
/// </summary>
public class Palette : UIItem {

	// Use this for initialization
	void Awake () {

        Init();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
