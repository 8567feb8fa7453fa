/*
 * Exercises achievements through the PlayerTest harness: each test boots a scene, drives it with
 * text commands and asserts on the printed screen dump, on PlayerPrefs and on the
 * AchievementManager singleton. Restarting a scene within a test resets the singletons but keeps
 * PlayerPrefs, which is how saving is checked. Private state, the screen's scroll offset and the
 * manager's dictionary, is reached by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AchievementTests : PlayerTest
{
	private static float Scroll
	{
		get
		{
			// Reads the private scrollPosition of the AchievementsScreen object and returns its y;
			// if the field is renamed, GetField gives null and the test throws.
			FieldInfo scroll = typeof(AchievementsScreen).GetField("scrollPosition", BindingFlags.NonPublic | BindingFlags.Instance);
			return ((Vector2)scroll.GetValue(Find<AchievementsScreen>("AchievementsScreen"))).y;
		}
	}

	[Fact]
	public void UnlockingByPlaySavesItAndShowsABannerWithIconNameAndSoundForTwelveSeconds()
	{
		Start("LevelA2");
		SoundManager.Instance.Mute = true;
		// The 5.1 s wait clears the intro and the banner appears at once; the later waits bracket
		// twelve seconds: 1 + 10.9 = 11.9 s still shown, 12.1 s gone.
		string banner = Run("wait 5.1", "enter Star", "wait 1", "screen");
		Assert.Contains("  texture blank (0, 430, 800, 50)\n  texture Achievement15 (5, 435, 40, 40)\n  label \"Star Finder\" (50, 430, 800, 50)\n", banner);
		Assert.Contains("  sound Achievement (muted)\n", banner);
		Assert.Contains("Star Finder", Run("wait 10.9", "screen"));
		Assert.DoesNotContain("Star Finder", Run("wait 0.2", "screen"));

		// Achievement 11 must unlock within 0.5 s of this tilt, and 12 only between 0.5 and 1.1 s.
		Run("tilt 0 50", "wait 0.5");
		Assert.False(AchievementManager.Instance.GetAchievement(11).IsLocked);
		Assert.True(AchievementManager.Instance.GetAchievement(12).IsLocked);
		Run("wait 0.6");
		Assert.False(AchievementManager.Instance.GetAchievement(12).IsLocked);

		Start("Menu");
		// Three unlocks survive the restart: 15 by the star, 11 and 12 by the tilt.
		Assert.Equal(3, AchievementManager.Instance.UnlockedCount);
		Assert.False(AchievementManager.Instance.GetAchievement(15).IsLocked);
	}

	[Fact]
	public void StringsAreReadIntoIdsNamesAndDescriptions()
	{
		Start("SplashScreen");
		Run("wait 0.02");
		Achievement achievement = AchievementManager.Instance.GetAchievement(7);
		Assert.Equal(new[] { "World C", "Finish level 15 of world C." }, new[] { achievement.Name, achievement.Description });
		Assert.Equal("Achievement7Locked", achievement.LockedIcon.name);
		Assert.Null(AchievementManager.Instance.GetAchievement(16));
	}

	[Fact]
	public void AnUnknownOrUnlockedIdChangesNothing()
	{
		Start("Menu");
		AchievementManager.Instance.UnlockAchievement(99);
		AchievementManager.Instance.UnlockAchievement(3);
		AchievementManager.Instance.UnlockAchievement(3);
		// The unknown id 99 and the repeat of 3 add nothing: one unlock, one banner, one sound.
		Assert.Equal(1, AchievementManager.Instance.UnlockedCount);
		Assert.Single(Engine.Objects, o => o.name == "Achievement Banner");
		Assert.Single(Run("wait 0.1", "screen").Split('\n'), "  sound Achievement");
	}

	[Fact]
	public void ScreenShowsTwoARowScrollsWithATouchDragAndUnlocksTheLastOnceAllOthersAre()
	{
		PlayerPrefs.SetInt("Achievement1", 0);
		Start("Menu");
		string screen = Run("click 400 140", "wait 1.3", "wait 0.02", "screen");
		Assert.Contains("scene Achievements", screen);
		// Cards come two a row, 360 apart in x, and each icon sits 10 inside its 340 by 100
		// background; Achievement1 is expected unlocked after its value was stored.
		Assert.Contains("  texture AchievementBackground (45, 340, 340, 100)\n  texture Achievement0Locked (55, 350, 80, 80)\n  label \"Drip Starter\" (145, 410, 220, 20)\n  label \"Reach a total score of 10 drips.\" (145, 350, 220, 50)\n  texture AchievementBackground (405, 340, 340, 100)\n  texture Achievement1 (415, 350, 80, 80)\n  label \"Drip Collector\" (505, 410, 220, 20)\n", screen);
		Assert.DoesNotContain("Achievement6", screen);

		string scrolled = Run("drag 400 240 20", "screen");
		// The 20 pixel drag moves the first card from y 340 to 360, and the glide then carries the
		// scroll into 250 to 300.
		Assert.Contains("  texture AchievementBackground (45, 360, 340, 100)\n", scrolled);
		Assert.Contains("  texture Achievement6Locked ", scrolled);
		Run("wait 1");
		Assert.InRange(Scroll, 250, 300);
		Assert.Contains("scene Menu", Run("click 50 50", "wait 1.3"));

		for (int id = 0; id < 16; id++)
		{
			// Every id 0 to 15 gets a stored value, id 10 a 1 and the rest 0, and all 16 are
			// expected to count as unlocked.
			PlayerPrefs.SetInt("Achievement" + id, id == 10 ? 1 : 0);
		}
		Start("Achievements");
		Assert.Contains("  label \"Completionist\" ", Run("wait 0.02", "screen"));
		Assert.Equal(16, AchievementManager.Instance.UnlockedCount);
	}

	[Fact]
	public void AnOddCountDrawsTheLastAchievementAloneInTheLastRow()
	{
		Start("Achievements");
		FieldInfo achievements = typeof(AchievementManager).GetField("Achievements", BindingFlags.NonPublic | BindingFlags.Instance);
		((Dictionary<int, Achievement>)achievements.GetValue(AchievementManager.Instance)).Remove(15);
		string bottom = Run("drag 400 240 800", "wait 0.02", "screen");
		Assert.Contains("  texture Achievement14Locked ", bottom);
		Assert.DoesNotContain("Achievement15", bottom);
	}

	[Fact]
	public void GlideGoesOnPastAQuarterSecondAndStopsByHalfASecond()
	{
		Start("Achievements");
		Run("wait 0.02", "drag 400 240 20", "wait 0.3");
		float quarter = Scroll;
		Run("wait 0.1");
		Assert.True(Scroll > quarter + 10);
		Run("wait 0.2");
		float half = Scroll;
		Run("wait 0.5");
		Assert.Equal(half, Scroll);
	}
}
