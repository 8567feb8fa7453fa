/*
 * Passes its inspector-set speed modifier and duration to the Guti found at start whenever
 * anything enters its trigger.
 */
using UnityEngine;

public class SpeedBonus : MonoBehaviour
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
		guti.ChangeSpeed(Modifier, ModifierTime);
	}
}
