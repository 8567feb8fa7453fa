/*
 * Calls InstantDeath on the Guti found at start whenever anything enters this trigger.
 */
using UnityEngine;

public class Resistor : MonoBehaviour
{
	private Guti guti;

	void Start()
	{
		guti = (Guti)FindObjectOfType(typeof(Guti));
	}

	void OnTriggerEnter(Collider other)
	{
		guti.InstantDeath();
	}
}
