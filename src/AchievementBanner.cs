/*
 * Shows a one-off banner across the top of the screen. ShowAchievement stores the achievement,
 * resets the timer and plays its sound. OnGUI then slides the bar in over one second, holds it,
 * slides it out and destroys its own game object.
 */
using UnityEngine;

public class AchievementBanner : MonoBehaviour
{
	private Achievement achievement;
	private bool show;
	private float elapsedTime;
	private float showTime = 10.0f;
	private float transitionTime = 1.0f;
	
	GUIStyle style = new GUIStyle();
	
	private void Start()
	{
		if(audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		audio.mute = SoundManager.Instance.Mute;
		
		style.alignment = TextAnchor.MiddleLeft;
		style.normal.textColor = Color.white;
	}
	
	private void OnGUI()
	{
		if(show)
		{
			// OnGUI runs for several events a frame; time moves on once, at the repaint.
			if(Event.current.type == EventType.Repaint)
			{
				elapsedTime += Time.deltaTime;
			}
			float gap = 0.0f;
			
			if(elapsedTime <= transitionTime)
			{
				// Slide-in: at time 0 the bar sits 50 units above its place (gap -50), and it
				// reaches 0 at one second.
				gap = -50.0f * (transitionTime - elapsedTime);
			}
			else if(elapsedTime >= showTime + transitionTime)
			{
				// Slide-out mirrors the slide-in, so at 11.5 seconds gap is -50 * 0.5 = -25.
				gap = -50.0f * (elapsedTime - (showTime + transitionTime));
			}
			
			// Hidden and destroyed after 10 + 2 * 1 = 12 seconds.
			if(elapsedTime >= showTime + transitionTime * 2.0f)
			{
				show = false;
				Destroy(gameObject);
			}
			
			Global.DrawTextureScaled(new Rect(0.0f, 0.0f + gap, 800.0f, 50.0f), Global.Black);
			Global.DrawTextureScaled(new Rect(5.0f, 5.0f + gap, 40.0f, 40.0f), achievement.Icon);
			Global.LabelScaled(new Rect(50.0f, 0.0f + gap, 800.0f, 50.0f), achievement.Name, style);
		}
	}
	
	public void ShowAchievement(Achievement achievementToShow)
	{
		// A banner that is already showing ignores further calls, so each banner shows one
		// achievement.
		if(!show)
		{
			elapsedTime = 0.0f;
			
			achievement = achievementToShow;
			show = true;
			
			if(audio == null)
			{
				gameObject.AddComponent<AudioSource>();
			}
			
			if(audio != null && achievementToShow.Sound != null)
			{
				audio.mute = SoundManager.Instance.Mute;
				audio.PlayOneShot(achievementToShow.Sound);
			}
		}
	}
}
