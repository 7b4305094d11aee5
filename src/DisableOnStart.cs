/*
 * Deactivates its own object on Awake, so it starts hidden.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour
{

	void Awake()
	{
		gameObject.SetActive(false);
	}
	
	void Update()
	{
	
	}
}
