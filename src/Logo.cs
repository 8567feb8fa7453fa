/*
 * Holds the logo for 1.5 s, then loads SplashScreen; Global.ShadowBackground gets a value that
 * falls from 1 to 0 over the first 0.5 s and rises back to 1 over the last 0.5 s.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
    private float elapsedTime;
    private float waitTime = 1.5f;
    private float transitionTime = 0.5f;

	// Use this for initialization
	private void Start ()
	{
        Global.ScaleGui();
	}

    private void Update ()
    {
        elapsedTime += Time.deltaTime;

        if (elapsedTime >= waitTime)
        {
            Application.LoadLevel("SplashScreen");
        }
    }

    private void OnGUI()
    {
        if (elapsedTime <= transitionTime)
        {
            Global.ShadowBackground(1 - elapsedTime / transitionTime);
        }
        if (elapsedTime >= (waitTime - transitionTime))
        {
            // At 1.25 s this passes (1.25 - 1.0) / 0.5 = 0.5.
            Global.ShadowBackground((elapsedTime - (waitTime - transitionTime)) / transitionTime);
        }
    }
}
