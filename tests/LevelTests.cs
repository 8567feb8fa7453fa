/*
 * Plays levels end to end through the PlayerTest harness: slides and intro, tilt physics and the
 * droplet's look, machines, winning and losing, pause, saved scores, and the layout on a turned
 * device. Most tests call Play, which boots a level and waits out its intro so that the Game
 * component on the Camera object reports playing. Assertions read the printed screen dump, the
 * droplet's Rigidbody, the Game clock, PlayerPrefs and the AchievementManager singleton. Some
 * tests call Game.ChangeTime with a chosen time before entering the EndBox and expect results that
 * follow from that time.
 */
using UnityEngine;
using Xunit;

public class LevelTests : PlayerTest
{
	private static Game Game
	{
		get { return Find<Game>("Camera"); }
	}

	private static Rigidbody Droplet
	{
		get { return Find<Rigidbody>("Guti"); }
	}

	/// <summary>
	/// Starts the level and runs its 5 s intro.
	/// </summary>
	private void Play(string level)
	{
		Start(level);
		Run("wait 5.1");
		Assert.True(Game.IsPlaying());
	}

	[Fact]
	public void FirstLevelOfAWorldShowsItsSlidesFourSecondsEachAndAKeySkipsThem()
	{
		Start("LevelA1");
		// Slides change every 4 s: Transition0 at 0.1 s, Transition1 at 4.1 s. After the Space
		// key, the countdown's 3 shows 2.1 s later.
		Assert.Contains("  texture Transition0 (0, 0, 800, 480)\n", Run("wait 0.1", "screen"));
		Assert.Contains("  texture Transition1 (0, 0, 800, 480)\n", Run("wait 4", "screen"));
		string intro = Run("key Space", "wait 2.1", "screen");
		Assert.DoesNotContain("Transition", intro);
		Assert.Contains("  label \"3\" (0, 0, 800, 480)\n", intro);
	}

	[Fact]
	public void IntroDolliesTheCameraAndCountsDownThenPlays()
	{
		Start("LevelA2");
		string first = Run("wait 1", "screen");
		Assert.DoesNotContain("label", first);
		// One second in, the camera is still dollying, between z 100 and 190; it ends at −10 once
		// play starts.
		Assert.InRange(Game.transform.position.z, 100, 190);
		Assert.Contains("  label \"3\" ", Run("wait 1.1", "screen"));
		Assert.Contains("  label \"2\" ", Run("wait 1", "screen"));
		Assert.Contains("  label \"1\" ", Run("wait 1", "screen"));
		// The countdown labels come at 2.1, 3.1 and 4.1 s, and play begins between 4.1 and 5.1 s.
		Assert.False(Game.IsPlaying());
		Run("wait 1");
		Assert.True(Game.IsPlaying());
		Assert.Equal(-10, Game.transform.position.z);
	}

	[Fact]
	public void TiltSetsGravityAndTheDropletTurnsToItsMotionStretchesAndSlides()
	{
		Play("LevelA2");
		string output = Run("tilt 0.5 1", "wait 1", "screen");
		// The tilt's second number drives gravity x and its first drives y, each times 9.81: tilt
		// 0.5 1 gives (9.81, 4.905).
		Assert.Equal(new[] { 9.81f, 4.905f }, new[] { Physics.gravity.x, Physics.gravity.y });
		Transform mesh = Find<Transform>("Mesh");
		Assert.InRange(mesh.position.x, 4, 6);
		Assert.InRange(mesh.eulerAngles.z, 110, 120);
		// The mesh stretches along its motion, with y over x between 1.2 and 1.3, while the shrink
		// over level time has already cut x just below 1.
		Assert.InRange(mesh.localScale.y / mesh.localScale.x, 1.2f, 1.3f);
		Assert.InRange(mesh.localScale.x, 0.99f, 0.9995f);
		Assert.Matches("  sound Go\\d\\n", output);

		output = Run("wait 4", "screen");
		Assert.Matches("  sound Glisse\\d\\n", output);
		Assert.Matches("  sound SuperGlisse\\d\\n", output);
	}

	[Fact]
	public void DropletShrinksOverTheLevelTimeAndHurriesInTheLastQuarter()
	{
		Play("LevelA2");
		// There is no hurry sound by 39 s of play and one by 47.5 s, when the droplet is down to
		// 0.15 to 0.25 of its size.
		Assert.DoesNotContain("Hurry", Run("wait 39", "screen"));
		Assert.Matches("  sound Hurry\\d\\n", Run("wait 8.5", "screen"));
		Assert.InRange(Find<Transform>("Mesh").localScale.x, 0.15f, 0.25f);
	}

	[Fact]
	public void BumpPlaysACollisionSoundAndTheOutchBlinkThroughTheMorpher()
	{
		Play("LevelA2");
		string output = Run("wait 0.5", "bump", "screen");
		Assert.Matches("  sound Collision\\d\\n", output);
		// The Outch weight rises from 0.16 right after the bump to 0.96 a tenth of a second later,
		// with the other target taking the rest.
		Assert.Matches("morph \\w+ 0.84 Outch 0.16\\n", output);
		Assert.Matches("morph \\w+ 0.04 Outch 0.96\\n", Run("wait 0.1", "screen"));
	}

	[Fact]
	public void MachinesScaleTheSpeedOrTheClockWithTheirAnimationParticlesAndSoundAndAllFourUnlockAchievement14()
	{
		Play("LevelA2");
		Run("tilt 0 1", "wait 1");
		float speed = Droplet.velocity.x;
		string wind = Run("enter WindMachine", "screen");
		// Wind doubles the x speed and turns gravity off for under three seconds.
		Assert.Equal(2 * speed, Droplet.velocity.x, 3);
		Assert.False(Droplet.useGravity);
		Assert.Contains("  object Wind1 ", wind);
		Assert.Contains(" Wind 0.04\n", wind);
		Assert.False(Droplet.useGravity);
		Run("wait 3");
		Assert.True(Droplet.useGravity);

		speed = Droplet.velocity.x;
		string bubble = Run("enter BubbleMachine", "screen");
		// Bubble halves the speed, stops the wind object and makes a bump silent.
		Assert.Equal(speed / 2, Droplet.velocity.x, 3);
		Assert.Contains("  object Bubble at ", bubble);
		Assert.Contains("  sound Bubble\n", bubble);
		Assert.DoesNotContain("Wind1", bubble);
		Assert.DoesNotContain("Collision", Run("bump", "screen"));

		float time = Game.ElapsedLevelTime;
		string steam = Run("enter SteamMachine", "screen");
		// Steam adds 5 s to the clock. Freeze's result, time + 0.04, is 5 s below Steam's plus
		// 0.02, and only this fourth machine unlocks 14.
		Assert.Equal(time + 5.02f, Game.ElapsedLevelTime, 3);
		Assert.Contains("  object Steam at ", steam);
		Assert.Contains("  sound Steam\n", steam);
		Assert.Equal(0, AchievementManager.Instance.UnlockedCount);

		string freeze = Run("enter FreezeMachine", "screen");
		Assert.Equal(time + 0.04f, Game.ElapsedLevelTime, 3);
		Assert.Contains("  object Ice at ", freeze);
		Assert.Contains("  sound Freeze\n  sound Achievement\n", freeze);
		Assert.Contains("  label \"Machinist\" ", freeze);
		Assert.False(AchievementManager.Instance.GetAchievement(14).IsLocked);
	}

	[Fact]
	public void EndBoxWinsResistorLosesAndStarHidesAndUnlocksItsAchievement()
	{
		Play("LevelA2");
		string star = Run("screen", "enter Star", "screen");
		// IndexOf from 1 skips the first dump's own header, so the output is cut at the second
		// dump: the star is listed before entering and gone after.
		Assert.Contains("  object Star at (5, 5, 0) ", star.Substring(0, star.IndexOf("screen", 1)));
		Assert.DoesNotContain("  object Star ", star.Substring(star.IndexOf("screen", 1)));
		Assert.Contains("  label \"Star Finder\" ", star);
		Assert.False(AchievementManager.Instance.GetAchievement(15).IsLocked);

		// The end screen shows within 3.1 s of the EndBox or Resistor, with the droplet mesh
		// removed.
		string win = Run("enter EndBox", "wait 3.1", "screen");
		Assert.DoesNotContain("object Mesh", win);
		Assert.Contains("  texture Win (200, 90, 400, 300)\n", win);
		Assert.Matches("  sound Win\\d\\n", win);

		Play("LevelA2");
		string lose = Run("enter Resistor", "wait 3.1", "screen");
		Assert.DoesNotContain("object Mesh", lose);
		Assert.Contains("  texture Lose (200, 90, 400, 300)\n", lose);
		Assert.Matches("  sound GameOver\\d\\n", lose);
	}

	[Fact]
	public void ClockRunningOutLoses()
	{
		Play("LevelA2");
		Assert.DoesNotContain("Lose", Run("wait 59.8", "screen"));
		Assert.Contains("  texture Lose ", Run("wait 3.3", "screen"));
	}

	[Fact]
	public void EscapePausesWithTheVelocityKeptAndTheMusicPausedAndEscapeResumes()
	{
		Play("LevelA2");
		Run("tilt 0 1", "wait 1");
		Run("key Escape");
		Vector3 velocity = Droplet.velocity;
		float time = Game.ElapsedLevelTime;
		float x = Droplet.transform.position.x;
		string pause = Run("wait 1", "screen");
		Assert.Contains("  texture Pause (200, 90, 400, 300)\n  label \"A-2\" (460, 145, 80, 40)\n  button ButtonLevel (260, 50, 80, 80)\n  button ButtonReplay (360, 50, 80, 80)\n  button ButtonHome (460, 50, 80, 80)\n", pause);
		Assert.False(Find<AudioSource>("BackgroundSound").isPlaying);
		// While paused, the clock and the droplet stand still and the music stops; resuming
		// restores the same velocity.
		Assert.Equal(time, Game.ElapsedLevelTime);
		Assert.Equal(x, Droplet.transform.position.x);

		Assert.Contains("  sound LevelMusic\n", Run("key Escape", "screen"));
		Assert.Equal(velocity.x, Droplet.velocity.x);
		Run("wait 0.1");
		Assert.True(Game.IsPlaying());
		Assert.True(Droplet.transform.position.x > x);

		Run("key Escape");
		// Clicks hit the buttons by their rects: 500 90 falls in ButtonHome (x 460 to 540, y 50 to
		// 130), and 300 90 in ButtonLevel.
		Assert.Contains("scene Menu", Run("click 500 90"));
		Play("LevelA2");
		Assert.Contains("scene SelectLevelA", Run("key Escape", "click 300 90"));
	}

	[Fact]
	public void PauseDuringTheIntroResumesTheIntro()
	{
		Start("LevelA2");
		// After 2 s of intro, 4 s are paused and do not count; 3.1 s more after resuming reach the
		// 5.1 s the intro needs.
		Run("wait 2", "key Escape", "wait 4");
		Assert.False(Game.IsPlaying());
		Run("key Escape", "wait 3.1");
		Assert.True(Game.IsPlaying());
	}

	[Fact]
	public void WinShowsTimeDripsAndBadgeSavesTheBestAndItsButtonsAndEscapeLeave()
	{
		Play("LevelA15");
		string win = Run("wait 1", "enter EndBox", "wait 3.1", "screen");
		// One second of play prints as 1:059, seconds then milliseconds, and is saved as 1.06. The
		// quick finish earns 4 drips and the World A achievement.
		Assert.Contains("  texture Win (200, 90, 400, 300)\n  label \"A-15\" (470, 140, 80, 40)\n  label \"1:059\" (440, 265, 100, 20)\n  texture Drip4 (440, 210, 60, 15)\n  texture NewHighScore (470, 285, 100, 50)\n  button ButtonLevel (260, 50, 80, 80)\n  button ButtonReplay (360, 50, 80, 80)\n  button ButtonNext (460, 50, 80, 80)\n", win);
		Assert.Equal(4, PlayerPrefs.GetInt("LevelA15"));
		Assert.Equal(1.06f, PlayerPrefs.GetFloat("LevelA15Time"), 3);
		Assert.Equal(4, PlayerPrefs.GetInt("TotalScore"));
		Assert.Contains("  label \"World A\" ", win);
		Assert.Contains("scene LevelB1", Run("click 500 90"));

		Play("LevelA15");
		Assert.Contains("scene LevelA15", Run("enter EndBox", "wait 3.1", "click 400 90"));
		Run("wait 5.1");
		// Replay restarts the intro, so it is waited out before the EndBox.
		Assert.Contains("scene SelectLevelA", Run("enter EndBox", "wait 3.1", "click 300 90"));
		Play("LevelA15");
		Assert.Contains("scene SelectLevelA", Run("enter EndBox", "wait 1", "key Escape"));
	}

	[Fact]
	public void DripsFollowTheTimeDripLimitsAndTheLastHalfSecondUnlocksAchievement13()
	{
		// Times pair with expected drips: 10 s gives 4, 25 s 3, 35 s 2, 45 s 1 and 55 s 0. Only
		// 59.6 s unlocks achievement 13.
		float[] times = { 10, 25, 35, 45, 55, 59.6f };
		int[] drips = { 4, 3, 2, 1, 0, 0 };
		for (int i = 0; i < times.Length; i++)
		{
			// Clearing prefs each round keeps an earlier best from hiding this result; the −1
			// default tells a missing save from 0 drips.
			PlayerPrefs.DeleteAll();
			Play("LevelA2");
			Game.ChangeTime(times[i]);
			Run("enter EndBox");
			Assert.Equal(drips[i], PlayerPrefs.GetInt("LevelA2", -1));
			Assert.Equal(i == 5, !AchievementManager.Instance.GetAchievement(13).IsLocked);
		}
	}

	[Fact]
	public void BestTimeIsKeptOnlyWhenBeaten()
	{
		float[] times = { 20, 30, 10 };
		// Only a faster time wins the badge and replaces the save: 20, then 30 with 20 kept, then
		// 10. The ranges allow the clock to run on a little before the EndBox.
		bool[] badge = { true, false, true };
		float[] best = new float[times.Length];
		for (int i = 0; i < times.Length; i++)
		{
			Play("LevelA2");
			Game.ChangeTime(times[i]);
			string output = Run("enter EndBox", "wait 3.1", "screen");
			Assert.Equal(badge[i], output.Contains("NewHighScore"));
			best[i] = PlayerPrefs.GetFloat("LevelA2Time");
		}
		Assert.InRange(best[0], 20, 20.1f);
		Assert.Equal(best[0], best[1]);
		Assert.InRange(best[2], 10, 10.1f);
	}

	[Fact]
	public void TotalScoreSumsTheBestDripsAndUnlocksItsAchievementsAndWorldEndsUnlockTheirs()
	{
		PlayerPrefs.SetInt("LevelA1", 4);
		PlayerPrefs.SetInt("LevelB3", 4);
		Play("LevelA2");
		Run("enter EndBox");
		// The total is the sum of saved drips: A1 4 + B3 4 + this win's 4 = 12, enough for
		// achievement 0 only.
		Assert.Equal(12, PlayerPrefs.GetInt("TotalScore"));
		Assert.Equal(1, AchievementManager.Instance.UnlockedCount);
		Assert.False(AchievementManager.Instance.GetAchievement(0).IsLocked);

		string[] worlds = { "A", "B", "C", "D", "E" };
		for (int w = 0; w < worlds.Length; w++)
		{
			for (int i = 1; i <= 15; i++)
			{
				// Every level of the five worlds gets 4 except E15, stored as −1; winning E15 then
				// makes 75 × 4 = 300, which also unlocks achievements 0 to 4.
				PlayerPrefs.SetInt("Level" + worlds[w] + i, w == 4 && i == 15 ? -1 : 4);
			}
		}
		for (int w = 0; w < worlds.Length; w++)
		{
			Play("Level" + worlds[w] + 15);
			Run("enter EndBox");
			Assert.False(AchievementManager.Instance.GetAchievement(5 + w).IsLocked);
		}
		Assert.Equal(300, PlayerPrefs.GetInt("TotalScore"));
		for (int id = 0; id <= 4; id++)
		{
			Assert.False(AchievementManager.Instance.GetAchievement(id).IsLocked);
		}
	}

	[Fact]
	public void LoseShowsTheLevelAndItsButtonsAndEscapeGoesToLevelSelect()
	{
		Play("LevelB7");
		string lose = Run("enter Resistor", "wait 3.1", "screen");
		// After losing, 500 90 goes home, 400 90 replays, and 300 90 opens the world's level
		// select, as does Escape.
		Assert.Contains("  texture Lose (200, 90, 400, 300)\n  label \"B-7\" (470, 140, 80, 40)\n  button ButtonLevel (260, 50, 80, 80)\n  button ButtonReplay (360, 50, 80, 80)\n  button ButtonHome (460, 50, 80, 80)\n", lose);
		Assert.Contains("scene Menu", Run("click 500 90"));
		Play("LevelB7");
		Assert.Contains("scene LevelB7", Run("enter Resistor", "wait 3.1", "click 400 90"));
		Run("wait 5.1");
		Assert.Contains("scene SelectLevelB", Run("enter Resistor", "wait 3.1", "click 300 90"));
		Play("LevelB7");
		Assert.Contains("scene SelectLevelB", Run("enter Resistor", "wait 1", "key Escape"));
	}

	[Fact]
	public void InGameScreensTurnWithTheDevice()
	{
		Play("LevelA2");
		Run("key Escape");
		Assert.Contains("  label \"A-2\" (460, 145, 80, 40)\n", Run("wait 0.02", "screen"));
		// Turning mirrors or rotates the layout: LandscapeRight gives 800 − 460 − 80 = 260 and 480
		// − 145 − 40 = 295. Portrait swaps width and height, and FaceUp keeps the last layout.
		// Upside down mirrors portrait: 800 − 455 − 40 = 305 and 480 − 300 − 80 = 100.
		Assert.Contains("  label \"A-2\" (260, 295, 80, 40)\n  button ButtonLevel (460, 350, 80, 80)\n", Run("turn LandscapeRight", "wait 0.02", "screen"));
		Assert.Contains("  label \"A-2\" (455, 300, 40, 80)\n", Run("turn Portrait", "wait 0.02", "screen"));
		Assert.Contains("  label \"A-2\" (455, 300, 40, 80)\n", Run("turn FaceUp", "wait 0.02", "screen"));
		Assert.Contains("  label \"A-2\" (305, 100, 40, 80)\n", Run("turn PortraitUpsideDown", "wait 0.02", "screen"));
	}
}
