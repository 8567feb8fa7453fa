/*
 * Calls InstantWin on the scene's Guti whenever any collider enters this trigger.
 */
using UnityEngine;

public class EndBox : MonoBehaviour
{
	Guti guti;
	
	void Start()
	{
		guti = (Guti)FindObjectOfType(typeof(Guti));
	}
	
	void OnTriggerEnter(Collider other)
	{
		guti.InstantWin();
	}
}
