/*
 * Holds one achievement, loading its icons and sound from Resources by id and keeping its locked
 * flag in player prefs so an unlock persists between runs.
 */
using UnityEngine;

public class Achievement
{
	public Achievement(int id)
	{
		try
		{
			Id = id;
			Icon = Resources.Load(@"Achievements/Achievement" + Id) as Texture2D;
			LockedIcon = Resources.Load(@"Achievements/Achievement" + Id + "Locked") as Texture2D;
			Sound = Resources.Load(@"Sound/Achievement", typeof(AudioClip)) as AudioClip;
			// Defaults to true, so an id with no saved value counts as locked.
			IsLocked = PlayerPrefsX.GetBool("Achievement" + Id, true);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.Message);
		}
	}
	
	public int Id { get; set; }
	public string Name { get; set; }
	public string Description { get; set; }
	public Texture2D Icon { get; private set; }
	public Texture2D LockedIcon { get; private set; }
	public AudioClip Sound { get; set; }
	public bool IsLocked { get; private set; }
	
	public void Unlock()
	{
		IsLocked = false;
		PlayerPrefsX.SetBool("Achievement" + Id, false);
	}
}
