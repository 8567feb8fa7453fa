/*
 * Shows the splash for two seconds, then loads the Menu scene. OnGUI passes a shade that falls
 * from 1 to 0 over the first half second and rises from 0 to 1 over the last.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	private float elapsedTime = 0;
	private readonly float waitTime = 2;
	private readonly float transitionTime = .5f;

	void Start()
	{
		Global.ScaleGui();
		AchievementManager.Instance.Load();
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;

		if (elapsedTime >= waitTime) {
			Application.LoadLevel("Menu");
		}
	}

	void OnGUI()
	{
		if (elapsedTime <= transitionTime) {
			Global.ShadowBackground(1 - (elapsedTime / transitionTime));
		}
		if (elapsedTime >= (waitTime - transitionTime)) {
			// At 1.75 s the shade is (1.75 - 1.5) / 0.5 = 0.5.
			Global.ShadowBackground((elapsedTime - (waitTime - transitionTime)) / transitionTime);
		}
	}
}
