/*
 * Hides every renderer under the star and unlocks its achievement number when anything enters its
 * trigger.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
	public int achievementNumber = -1;

	void OnTriggerEnter(Collider other)
	{
		foreach (Renderer render in GetComponentsInChildren<Renderer>()) {
			render.enabled = false;
		}
		AchievementManager.Instance.UnlockAchievement(achievementNumber);
	}
}
