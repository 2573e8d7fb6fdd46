/*
 * Drives Game through its command method the way the console player would, and checks scores,
 * levels, menus, saved settings and printed service lines. The constructor gives each test a fresh
 * temporary settings file through PLAYERPREFS, captures console output so that printed can count
 * lines such as achievement reports and ads, and resets the static ad cache and signed-in user
 * that the service stubs keep. Parallel runs are off because the scene, the settings path and the
 * console are process-wide statics.
 */
using System;
using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new launch with its own settings file, driven by the program's own commands.
public class GameTests {
	/// <summary>
	/// Collects all console output of the test, so printed can count the lines the stubs write for
	/// ads and achievements.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		// GetTempFileName creates an empty file, which the PlayerPrefs stub reads as holding no
		// keys.
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
		Console.SetOut(output);
		Chartboost.cached = false;
		Social.localUser = new LocalUser();
	}

	/// <summary>
	/// Counts whole lines equal to the given one; Trim drops the carriage return that a Windows
	/// line ending leaves after splitting on newline.
	/// </summary>
	int printed(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);
	static float y(GameObject o) => o.transform.position.y;
	/// <summary>
	/// Only clones are found, since Game takes the board prefabs out of the scene and the bottom
	/// piece is untagged.
	/// </summary>
	static GameObject[] planks() => GameObject.FindGameObjectsWithTag("Board");

	[Fact]
	public void StartUpSavesDefaultsThenRestoresThem() {
		Game game = new Game();
		Assert.Equal(1, PlayerPrefs.GetInt("fancy"));
		Assert.True(PlayerPrefs.HasKey("plays") && PlayerPrefs.HasKey("disableAds") && PlayerPrefs.HasKey("adCount"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("volume"));
		Assert.True(Chartboost.cached);
		Assert.True(Social.localUser.authenticated);
		// The changed settings are saved to the same file, so the second launch restores them.
		PlayerPrefs.SetInt("fancy", 0);
		PlayerPrefs.SetFloat("volume", 0.3f);
		PlayerPrefs.SetInt("adCount", 140);
		game = new Game();
		Assert.False(game.main.graphicsToggle.isOn);
		Assert.Equal(0.3f, game.main.musicSlider.value);
		Assert.Equal(0.3f, game.main.music.audio.volume);
		game.command("play");
		game.command("swipe 80");
		// A play followed by a pause leaves the restored adCount of 140 as it was.
		Assert.Equal(140, PlayerPrefs.GetInt("adCount"));
	}

	[Fact]
	public void PlayDropsBallAndFrameAndSpawnsPlanksBelow() {
		Game game = new Game();
		game.command("play");
		game.command("run 1");
		Assert.Equal(-0.016f, y(game.ball), 4);
		Assert.Equal(-0.016f, game.main.realboards.position.y, 4);
		game.command("run 200");
		float[] heights = planks().Select(y).OrderByDescending(h => h).ToArray();
		Assert.True(heights.Length >= 3);
		for (int i = 0; i < heights.Length; i++)
			Assert.Equal(-4 - 2 * i, heights[i], 4);
		Assert.All(planks(), p => Assert.Contains(p.name, new[] { "board0(Clone)", "board1(Clone)" }));
		Assert.All(planks(), p => Assert.Equal("Planks_Wood", p.renderer.material.name));
	}

	[Fact]
	public void PlankGotPastScoresOnceAndFarAboveIsRemoved() {
		Game game = new Game();
		game.command("play");
		game.command("run 260");
		Assert.Equal(15, game.main.score);
		AudioSource wind = game.main.windSound;
		Assert.Equal(1, wind.played);
		Assert.Equal(game.main.windSoundFile, wind.lastClip);
		Assert.Equal(1, game.ball.GetComponent<AudioSource>().played);
		// The saved adCount keeps pace with the score: 15 after 260 frames from an empty settings
		// file.
		Assert.Equal(15, PlayerPrefs.GetInt("adCount"));
		Assert.Contains(planks(), p => y(p) == -4);
		game.command("run 700");
		Assert.DoesNotContain(planks(), p => y(p) == -4);
	}

	[Fact]
	public void LevelUpChangesThemeSpeedAndPlankKinds() {
		Game game = new Game();
		game.command("play");
		game.command("run 760");
		Assert.Equal(2, game.main.displayLevel());
		Assert.Equal("Level 2!", game.notice.topText.text);
		Assert.Equal("Faster!", game.notice.bottomText.text);
		Assert.Contains(game.notice.topText.font, game.notice.fonts);
		string theme = game.ball.renderer.material.name.Substring(5);
		Assert.NotEqual("Wood", theme);
		Assert.All(GameObject.FindGameObjectsWithTag("Wall"), w => Assert.Equal("Side_" + theme, w.renderer.material.name));
		Assert.All(planks(), p => Assert.Equal("Planks_" + theme, p.renderer.material.name));
		// A new run's speed is 2, as the restart test asserts, and level 2 makes it 2 / 0.905,
		// about 2.2099.
		Assert.Equal(2 / 0.905f, game.main.theSpeed, 4);
		Assert.Equal(3, game.main.availableBoards);
		Assert.Equal(1, game.main.levelsound.played);
	}

	[Fact]
	public void LevelsRiseOneAFrameWithANewThemeEachUntilTheLast() {
		Game game = new Game();
		game.command("play");
		// 5000 is beyond the last level score of 1300, so the loop expects one level per frame, 2
		// through 7, with a new ball material each time.
		game.main.setScore(5000);
		string theme = game.ball.renderer.material.name;
		for (int level = 2; level <= 7; level++) {
			game.command("run 1");
			Assert.Equal(level, game.main.displayLevel());
			Assert.NotEqual(theme, theme = game.ball.renderer.material.name);
		}
		game.command("run 5");
		Assert.Equal(7, game.main.displayLevel());
		Assert.Equal(4, game.main.availableBoards);
	}

	[Fact]
	public void SwipeOverFiftyPixelsPauses() {
		Game game = new Game();
		game.command("play");
		// A 50-pixel swipe is not enough to pause; 80 is.
		game.command("swipe 50");
		Assert.False(game.main.pauseGame);
		game.command("swipe 80");
		Assert.True(game.main.pauseGame);
		Assert.True(game.ui.pauseMenu.activeSelf);
		Assert.Equal(0, game.ball.GetComponent<ConstantForce>().force.y);
		float held = y(game.ball);
		// While paused, frames leave the ball where it is.
		game.command("run 10");
		Assert.Equal(held, y(game.ball));
	}

	[Fact]
	public void ResumePlaysOnWithoutCountingAPlay() {
		Game game = new Game();
		game.command("play");
		game.command("swipe 80");
		game.command("resume");
		Assert.False(game.main.pauseGame || game.ui.pauseMenu.activeSelf);
		Assert.Equal(-9.81f, game.ball.GetComponent<ConstantForce>().force.y);
		Assert.Equal(1, PlayerPrefs.GetInt("plays"));
		float before = y(game.ball);
		game.command("run 1");
		Assert.True(y(game.ball) < before);
	}

	[Fact]
	public void NewRunStartsOverAndCountsAPlay() {
		Game game = new Game();
		game.command("play");
		game.command("run 800");
		Transform start = game.main.planks.planks[0];
		// The start plank is hidden and moved, so the next play has to restore it to active at -2.
		start.gameObject.SetActive(false);
		start.position = new Vector3(0, 5, 0);
		game.command("play");
		Assert.Equal((0, 1, 2f, 0f, 0f), (game.main.score, game.main.displayLevel(), game.main.theSpeed, y(game.ball), game.main.realboards.position.y));
		Assert.Equal(2, game.main.availableBoards);
		Assert.Equal(start, game.main.bottomPiece);
		Assert.True(start.gameObject.activeSelf);
		Assert.Equal(-2, start.position.y);
		Assert.Empty(planks());
		Assert.Equal(2, PlayerPrefs.GetInt("plays"));
		Assert.Equal("toreal", game.camera.GetComponent<Animation>().lastClip);
		string lazy = "achievement: " + game.main.ACHIEVEMENT_LAZY + " 100";
		Assert.Equal(0, printed(lazy));
		// With plays set to 50, the next play reports the lazy achievement once.
		PlayerPrefs.SetInt("plays", 50);
		game.command("play");
		Assert.Equal(1, printed(lazy));
	}

	[Fact]
	public void TouchingTheTopLosesWithInstructionsOnlyAtZero() {
		Game game = new Game();
		string instructions = "achievement: " + game.main.ACHIEVEMENT_INSTRUCTIONS + " 100";
		game.command("play");
		game.command("top");
		Assert.True(game.main.pauseGame && game.ui.gameOverMenu.activeSelf);
		// Losing at score 0 reports instructions; the second loss after 260 frames, with a score
		// above zero, adds no further report.
		Assert.Equal(1, printed(instructions));
		game.command("play");
		game.command("run 260");
		game.command("top");
		Assert.Equal(1, printed(instructions));
	}

	[Fact]
	public void MenuHidesMenusAndShowsTheMenuView() {
		Game game = new Game();
		game.command("play");
		game.command("swipe 80");
		game.command("top");
		game.command("menu");
		Assert.False(game.ui.pauseMenu.activeSelf || game.ui.gameOverMenu.activeSelf);
		Assert.Equal("tofake", game.camera.GetComponent<Animation>().lastClip);
	}

	[Fact]
	public void GraphicsSwitchTogglesParticlesAndFireIce() {
		Game game = new Game();
		Renderer particles = GameObject.Find("particles").renderer, fire = GameObject.Find("fire").renderer, ice = GameObject.Find("ice").renderer;
		game.command("fancy off");
		Assert.Equal((false, true, true, 0), (particles.enabled, fire.enabled, ice.enabled, PlayerPrefs.GetInt("fancy")));
		game.command("fancy on");
		Assert.Equal((true, false, false, 1), (particles.enabled, fire.enabled, ice.enabled, PlayerPrefs.GetInt("fancy")));
	}

	[Fact]
	public void VolumeFollowsTheSlider() {
		Game game = new Game();
		game.command("volume 0.3");
		Assert.Equal(0.3f, game.main.music.audio.volume);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("volume"));
	}

	[Fact]
	public void AdShowsPastTheCycleUnlessDisabled() {
		Game game = new Game();
		game.command("play");
		game.command("run 1600");
		Assert.Equal(1, printed("ad: interstitial Default"));
		game.command("swipe 80");
		Assert.True(PlayerPrefs.GetInt("adCount") < game.main.adScoreCycle);

		PlayerPrefs.SetInt("disableAds", 1);
		Chartboost.cached = false;
		game = new Game();
		// With ads disabled, the ad objects are gone from the scene and nothing is cached.
		Assert.Null(GameObject.Find("adWall"));
		Assert.Null(GameObject.Find("ad"));
		Assert.Null(GameObject.Find("chartboost"));
		Assert.False(Chartboost.cached);
		game.command("play");
		game.command("run 1600");
		// Output accumulates over both launches, so a count still at 1 means the launch with ads
		// disabled showed no ad.
		Assert.Equal(1, printed("ad: interstitial Default"));
	}

	[Fact]
	public void MasterIsReportedOnceAt16000() {
		Game game = new Game();
		string master = "achievement: " + game.main.ACHIEVEMENT_MASTER + " 100";
		game.command("play");
		game.main.setScore(15990);
		// Each pass runs frames until the score changes: from 15990, the first change prints no
		// master report, the second prints one and the third adds none.
		foreach (int times in new[] { 0, 1, 1 }) {
			for (int score = game.main.score; score == game.main.score;)
				game.command("run 1");
			Assert.Equal(times, printed(master));
		}
	}

	[Fact]
	public void CameraEasesToTheBallUntilDisabled() {
		Game game = new Game();
		game.command("play");
		game.command("run 300");
		Vector3 camera = game.camera.transform.position;
		Assert.InRange(camera.y, y(game.ball) + 3, y(game.ball) + 3.5f);
		// The expected depth works out as -14.35 + 0.5625 * 15.12 - 9.01 = -14.35 + 8.505 - 9.01 =
		// -14.855, where 0.5625 is the width over the height of the 1080 by 1920 screen.
		Assert.Equal(-14.35f + 1080f / 1920 * 15.12f - 9.01f, camera.z, 4);
		game.camera.GetComponent<SmoothFollow2D>().disable();
		game.command("run 10");
		// Once disabled, the camera holds its height.
		Assert.Equal(camera.y, y(game.camera));
	}

	[Fact]
	public void WindFollowsTheBallAtItsOffset() {
		Game game = new Game();
		game.command("play");
		game.command("run 50");
		Vector3 ball = game.ball.transform.position, wind = game.main.windSound.transform.position;
		// The wind sits at the ball's position, one unit back in z.
		Assert.Equal((ball.x, ball.y, ball.z - 1), (wind.x, wind.y, wind.z));
	}

	[Fact]
	public void OtherInputPrintsUsageAndChangesNothing() {
		Game game = new Game();
		string screen = game.screen();
		foreach (string line in new[] { "", "jump", "run x", "fancy maybe", "volume", "play now" })
			Assert.Equal(Game.usage, game.command(line));
		Assert.Equal(screen, game.screen());
	}
}
