/*
 * Runs the achievements menu. Start sets up the styles and music. Update turns vertical touch
 * drags into scrolling, with a short glide after release. OnGUI fades the screen in and draws
 * every achievement into a scaled scroll view, two per row, each with its locked or unlocked icon.
 */
using UnityEngine;

public class AchievementsScreen : MonoBehaviour
{
	public AudioClip BackgroundClip;
	
	private float elapsedTime;
	GUIStyle NameStyle = new GUIStyle();
	GUIStyle DescriptionStyle = new GUIStyle();
	GUIStyle levelStyle = new GUIStyle();
	
	private Texture2D AchievementBackground;
	private Vector2 scrollPosition = Vector2.zero;
	private float scrollVelocity;
	private float timeTouchPhaseEnded;
	private float inertiaDuration = 0.5f;
	
	private float transitionTime = 0.5f;
	
	void Start()
	{
		SoundManager.Instance.SetBackgroundClip(BackgroundClip);
		
		AchievementBackground = Resources.Load(@"Menu/AchievementBackground") as Texture2D;
		
		NameStyle.normal.textColor = Color.blue;
		NameStyle.fontStyle = FontStyle.Bold;
		
		DescriptionStyle.normal.textColor = Color.black;
		DescriptionStyle.wordWrap = true;
		
		Global.ScaleGui();
		
		levelStyle.font = Resources.Load(@"Font/GretoonHighlight30", typeof(Font)) as Font;
		levelStyle.normal.textColor = Color.white;
		levelStyle.alignment = TextAnchor.MiddleCenter;
		
		// When all but one achievement are unlocked, id 10 is unlocked. A later visit does nothing
		// more, because UnlockAchievement skips an id that is already unlocked.
		if(AchievementManager.Instance.UnlockedCount == AchievementManager.Instance.Count - 1)
		{
			AchievementManager.Instance.UnlockAchievement(10);
		}
	}
	
	void Update()
	{
		elapsedTime += Time.deltaTime;
		
		foreach(Touch touch in Input.touches)
        {
			if(touch.phase == TouchPhase.Moved)
			{
				scrollPosition.y = scrollPosition.y + touch.deltaPosition.y;
				
				// Only drags of at least 10 units per frame update the fling speed, so a slow end
				// to a drag keeps the earlier, faster velocity.
				if(Mathf.Abs(touch.deltaPosition.y) >= 10.0f)
				{
					scrollVelocity = touch.deltaPosition.y / touch.deltaTime;
				}
				
				// Each move restarts the glide clock that is read after the finger lifts.
				timeTouchPhaseEnded = Time.time;
			}
        }
		
		if(Input.touchCount == 0)
		{
			// slow down over time 
			if (scrollVelocity != 0.0f) 
			{ 
				// elapsed time since touch phase ended 
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration; 
				// SmoothStep clamps t to 0..1, so velocity reaches zero at 0.5 seconds, when the
				// reset below stops the glide.
				float frameVelocity = Mathf.SmoothStep(scrollVelocity, 0.0f, t); 
				// With scrollVelocity 800 and t 0.5, SmoothStep gives 400, so the view moves 400
				// times the frame time.
				scrollPosition.y = scrollPosition.y + (frameVelocity * Time.deltaTime);
				// if we have fully slowed down 
				if (t >= 1.0f) 
				{ 
					scrollVelocity=0.0f; 
				} 
			}
		}
	}
	
	void OnGUI()
	{
		// Passes a shade amount that falls from 1 to 0 over the first half second, for example 0.5
		// at 0.25 seconds.
		if(elapsedTime <= transitionTime)
		{
			Global.ShadowBackground(1.0f - elapsedTime / transitionTime);
		}
		
		const int numAchPerRow = 2;
		
		GUI.depth = 10;
		// The whole GUI is scaled about the screen centre, which is why the scroll view is placed
		// relative to that centre.
		GUIUtility.ScaleAroundPivot(new Vector2(Global.ScreenScale, Global.ScreenScale), new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
		
		scrollPosition = GUI.BeginScrollView(new Rect(Screen.width / 2.0f - 470f, Screen.height / 2.0f - 200f, 950f, 330f), 
			scrollPosition, 
			new Rect(0f, 0f, 920f, 1100f));
		
		// Two per row with ids from 0, so ids 0 to Count-1 must all exist; an odd Count leaves the
		// last achievement alone in the last row.
		for(int i = 0; i < (AchievementManager.Instance.Count + numAchPerRow - 1) / numAchPerRow; i++)
		{
			for(int j = 0; j < numAchPerRow && i * numAchPerRow + j < AchievementManager.Instance.Count; j++)
			{
				int achievementId = i * numAchPerRow + j;
				
				// Each cell is 360 wide and 110 tall, so id 3 falls in row 1, column 1, at x 475
				// and y 110.
				GUI.DrawTexture(new Rect(115.0f + j * 360.0f, i * (100.0f + 10.0f), AchievementBackground.width, AchievementBackground.height), 
				AchievementBackground);
				
				GUI.DrawTexture(new Rect(115.0f + j * 360.0f + 10.0f, i * 110.0f + 10.0f, 80.0f, 80.0f), 
				AchievementManager.Instance.GetAchievement(achievementId).IsLocked ? AchievementManager.Instance.GetAchievement(achievementId).LockedIcon : AchievementManager.Instance.GetAchievement(achievementId).Icon);
				
				GUI.Label(new Rect(115.0f + j * 360.0f + 100.0f, i * 110.0f + 10.0f, 220.0f, 20.0f), 
				AchievementManager.Instance.GetAchievement(achievementId).Name, NameStyle);
				
				GUI.Label(new Rect(115.0f + j * 360.0f + 100.0f, i * 110.0f + 40.0f, 220.0f, 50.0f),
				AchievementManager.Instance.GetAchievement(achievementId).Description, DescriptionStyle);
			}
		}
		
		GUI.EndScrollView();
	}
}
