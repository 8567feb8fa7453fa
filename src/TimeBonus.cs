/*
 * Passes its inspector-set time modifier and duration to the Guti found at start whenever anything
 * enters its trigger.
 */
using UnityEngine;

public class TimeBonus : MonoBehaviour
{
	private Guti guti;
	public float Modifier = 0;
	public float ModifierTime = 0;

	void Start()
	{
		guti = (Guti)FindObjectOfType(typeof(Guti));
	}

	void OnTriggerEnter(Collider other)
	{
		guti.ChangeTime(Modifier, ModifierTime);
	}
}
