/*
 * Drives the menus through the PlayerTest harness: the logo and splash, menu buttons with their
 * zoom and loading overlay, the sound toggle, background music, and which levels open in the level
 * select. Scenes filters an output down to its dump headers ("screen ") and its scene loads
 * ("scene "), in order, so tests can compare what was shown and loaded when.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
	private static string[] Scenes(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("screen ") || l.StartsWith("scene ")).ToArray();
	}

	[Fact]
	public void LogoFadesToSplashScreenWhichLoadsAchievementsThenMenu()
	{
		// With no scene named, the boot starts at the logo, which fades to the splash; the splash
		// loads all 16 achievements before the menu.
		Start(null);
		string output = Run("wait 0.25", "screen", "wait 1.3", "screen", "wait 1.9", "screen", "wait 0.2", "screen");

		Assert.Contains("screen Logo\n  texture blank (0, 0, 800, 480) alpha 0.52\n", output);
		Assert.Equal(new[] { "screen Logo", "scene SplashScreen", "screen SplashScreen", "screen SplashScreen", "scene Menu", "screen Menu" }, Scenes(output));
		Assert.Equal(16, AchievementManager.Instance.Count);
	}

	[Fact]
	public void MenuButtonsClickZoomFadeAndLoadTheirScreenUnderTheLoadingOverlay()
	{
		Start("Menu");
		string zoom = Run("tap 300 280", "wait 0.1", "screen");
		// The zoomed 118.4 square is centred on the tap: 240.8 + 59.2 = 300 and 220.8 + 59.2 =
		// 280.
		Assert.Contains("  texture ButtonLevelBis (240.8, 220.8, 118.4, 118.4) alpha 0.52\n", zoom);
		Assert.Contains("  sound DripButton\n", zoom);

		string loading = Run("wait 0.5", "screen");
		Assert.Contains("  texture blank (0, 0, 800, 480) alpha 0.5\n  texture Loading (300, 190, 200, 100)\n", loading);
		Assert.Equal(new[] { "screen Menu" }, Scenes(loading));
		// The overlay shows by 0.6 s while the menu is still the scene, and SelectLevelB has
		// loaded by 1.3 s.
		Assert.Equal(new[] { "scene SelectLevelB" }, Scenes(Run("wait 0.7")));

		Start("Menu");
		Assert.Equal(new[] { "scene Achievements" }, Scenes(Run("click 400 140", "wait 1.3")));
	}

	[Fact]
	public void ButtonRefusesASecondClickAClickWhileALevelLoadsAndAnEmptyScreen()
	{
		Start("Menu");
		Find<Button>("ButtonC").screenToLoad = "";
		// Only the first tap sounds and loads; the repeat on the same button, the tap during the
		// load and the button with an empty screen are all refused.
		string output = Run("tap 200 280", "tap 200 280", "wait 0.3", "tap 300 280", "tap 400 280", "screen", "wait 1.5");

		Assert.Single(output.Split('\n'), "  sound DripButton");
		Assert.Equal(new[] { "screen Menu", "scene SelectLevelA" }, Scenes(output));
	}

	[Fact]
	public void SoundButtonMutesTheMusicSwapsItsFaceAndTheButtonsAndDropletFollow()
	{
		Start("Menu");
		Assert.Contains("  guitexture SoundButton: SoundOff (730, 10, 60, 60)\n", Run("tap 760 40", "screen"));
		Assert.True(SoundManager.Instance.Mute);

		Run("tap 200 280", "wait 1.3");
		// The mute carries into the level: 240 360 opens LevelA1, Space skips its slides, and the
		// button and Go sounds print as muted.
		string level = Run("tap 240 360", "wait 1.3", "key Space", "wait 5.1", "screen");
		Assert.Contains("  sound DripButton (muted)\n", level);
		Assert.Matches(@"  sound Go\d \(muted\)\n", level);

		Start("Menu");
		Assert.Contains("  guitexture SoundButton: SoundOn (730, 10, 60, 60)\n", Run("tap 760 40", "tap 760 40", "screen"));
		Assert.False(SoundManager.Instance.Mute);
	}
}

public class MusicAndLevelSelectTests : PlayerTest
{
	private static bool MusicPlaying
	{
		get { return Find<AudioSource>("BackgroundSound").isPlaying; }
	}

	[Fact]
	public void EachScreenSetsItsClipTheSameClipPlaysOnPauseStopsResumeAndReplayStart()
	{
		Start("Menu");
		Assert.Contains("  sound MenuMusic\n", Run("screen"));
		string select = Run("tap 200 280", "wait 1.3", "screen");
		Assert.Contains("scene SelectLevelA", select);
		Assert.DoesNotContain("MenuMusic", select);

		Assert.Contains("  sound LevelMusic\n", Run("tap 240 360", "wait 1.3", "key Space", "screen"));
		Run("key Escape");
		Assert.False(MusicPlaying);
		Assert.Contains("  sound LevelMusic\n", Run("key Escape", "screen"));
		Assert.True(MusicPlaying);

		Run("key Escape");
		// Replay from the pause reloads LevelA1, and its music plays again.
		string replay = Run("click 400 90", "screen");
		Assert.Contains("scene LevelA1", replay);
		Assert.Contains("  sound LevelMusic\n", replay);
		Assert.True(MusicPlaying);
	}

	[Fact]
	public void LevelSelectShowsTheGridBestDripsAndTimesTitleAndTotalAndLoadsAnOpenLevel()
	{
		PlayerPrefs.SetInt("LevelA1", 3);
		PlayerPrefs.SetFloat("LevelA1Time", 12.3456f);
		PlayerPrefs.SetInt("TotalScore", 3);
		Start("SelectLevelA");
		string output = Run("wait 0.02", "screen");

		// The saved 12.3456 prints as 12:345, with the milliseconds cut rather than rounded.
		Assert.Contains("  guitexture ButtonA1: Level1 (210, 330, 60, 60)\n  guitexture ScoreA1: Drip3 (210, 310, 60, 15)\n  guitext TimeA1 \"12:345\" at (240, 340)\n", output);
		Assert.Contains("  guitexture ButtonA2: Level2 (290, 330, 60, 60)\n  guitexture ScoreA2: Drip0 (290, 310, 60, 15)\n  guitexture ButtonA3: LevelLocked (370, 330, 60, 60)\n", output);
		// Cells are 80 apart and rows 100 apart, five to a row, so A15 sits at x 210 + 4 × 80 =
		// 530 and y 330 − 2 × 100 = 130.
		Assert.Contains("  guitexture ButtonA15: LevelLocked (530, 130, 60, 60)\n", output);
		Assert.Contains("  guitext Title \"Select Level\" at (400, 460)\n  guitext TotalScore \"3\" at (100, 430)\n", output);
		Assert.DoesNotContain("scene", Run("tap 400 360", "wait 1.3"));
		// 400 360 falls on the locked A3 and does nothing; 320 360 falls on A2, which is open
		// since A1 has a score.
		Assert.Contains("scene LevelA2", Run("tap 320 360", "wait 1.3"));

		Start("SelectLevelA");
		Assert.Contains("scene Menu", Run("key Escape"));
	}

	[Fact]
	public void LevelOneOfWorldsBToENeedsLevelFifteenOfTheWorldBeforeAndTheOthersTheLevelBefore()
	{
		PlayerPrefs.SetInt("LevelA15", 0);
		PlayerPrefs.SetInt("LevelC15", 2);
		PlayerPrefs.SetInt("LevelB1", 1);
		string[] worlds = { "B", "C", "D", "E" };
		// A world's level 1 opens once level 15 of the world before has any saved score, even 0:
		// A15 opens B1 and C15 opens D1, while C1 and E1 stay locked.
		bool[] open = { true, false, true, false };
		for (int i = 0; i < worlds.Length; i++)
		{
			Start("SelectLevel" + worlds[i]);
			Assert.Contains("  guitexture Button" + worlds[i] + "1: " + (open[i] ? "Level1" : "LevelLocked") + " ", Run("wait 0.02", "screen"));
		}

		Start("SelectLevelB");
		string output = Run("wait 0.02", "screen");
		// Inside a world, B1's score opens B2, and B3 stays locked without a score for B2.
		Assert.Contains("  guitexture ButtonB2: Level2 ", output);
		Assert.Contains("  guitexture ButtonB3: LevelLocked ", output);
	}
}
