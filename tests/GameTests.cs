/*
 * Drives the game through Program's commands and Engine.Frame, then checks what is shown, the
 * score text, the audio counters and which objects stay live. Each test starts from a fresh scene,
 * and Cloud waits for spawns because clouds appear at random times.
 */
using UnityEngine;
using Xunit;
using static Program;

// one class, as the stand-in's state is static
public class GameTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so Load resets the static scene before every one.
	/// </summary>
	public GameTests() { Load(); }

	static void Press(GameObject cloud) { Engine.Frame(step, mouse: true, pressed: cloud); }

	static GameObject Cloud(int n) {
		// At most 1000 frames of 0.02 s, 20 s of game time; if fewer than n clouds appear, the
		// final indexing throws.
		for(int i = 0; i < 1000; i++) {
			Show();
			if(clouds.Count >= n) break;
			Engine.Frame(step);
		}
		return clouds[n - 1];
	}

	[Fact]
	public void TitleShowsUntilTheFirstClick() {
		Assert.True(Shown("TitleCanvas"));
		Assert.False(score.enabled);
		Run("click");
		Assert.False(Shown("TitleCanvas"));
		Assert.True(score.enabled);
	}

	[Fact]
	public void CloudsSpawnOnTheSpawnersSpanFromBothPrefabs() {
		Vector3 p = Cloud(1).transform.position;
		Assert.InRange(p.x, 8f, 12f);
		// Spawn points must lie on the line through the spawner at (10, -3) with slope 1.5: for
		// example, x 11 gives y -1.5.
		Assert.Equal((p.x - 10) * 1.5f, p.y + 3, 3);
		string shown = "";
		for(int i = 0; i < 100 && !(shown.Contains(": Cloud(") && shown.Contains(": BigCloud(")); i++) shown = Run("wait 1") + Show();
		Assert.Contains(": Cloud(", shown);
		Assert.Contains(": BigCloud(", shown);
	}

	[Fact]
	public void CloudsDriftWithTheWindAndGoPastTheBoundaries() {
		GameObject cloud = Cloud(1), other = Cloud(2);
		Vector3 from = cloud.transform.position;
		Vector2 wind = manager.GetWindDir() * manager.GetWindSpeed();
		Engine.Frame(step);
		Vector2 moved = cloud.transform.position - from;
		float speed = moved.x / wind.x / step;
		Assert.Equal(wind.y * speed * step, moved.y, 4);
		bool big = cloud.name == "BigCloud(Clone)";
		// The limits come from Load: cloudMinSpeed 0.5 and cloudMaxSpeed 1.5, halved by
		// bigCloudSpeedPenalty 0.5 to 0.25 and 0.75 for a big cloud.
		Assert.InRange(speed, big ? 0.25f : 0.5f, big ? 0.75f : 1.5f);

		// Each cloud is placed just past one of the cloudBoundaries (-12, 8) from Load, one on x
		// and one on y, and a single frame must remove both.
		cloud.transform.position = new Vector3(-12.1f, 0, 0);
		other.transform.position = new Vector3(0, 8.1f, 0);
		Engine.Frame(step);
		Assert.DoesNotContain(cloud, Engine.live);
		Assert.DoesNotContain(other, Engine.live);
	}

	[Fact]
	public void ClickedCloudIsDashedIntoScoresAndFades() {
		Run("click");
		GameObject cloud = Cloud(1);
		Cloud(2);
		Run("click 1");
		Run("click 2");
		Assert.Equal(1, dash.plays);
		GameObject rainbow = Engine.live.Find(g => g.name == "Rainbow(Clone)");
		// After 15 frames the rainbow sits on the cloud but the score is still unset; after 15
		// more it reads 1.
		Run("wait 0.3");
		Assert.Equal(cloud.transform.position, rainbow.transform.position);
		Assert.Null(score.text);
		Run("wait 0.3");
		Assert.Equal("1", score.text);
		Press(cloud);
		Assert.Equal(1, dash.plays);
		Assert.InRange(cloud.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
		Run("wait 1.5");
		Assert.DoesNotContain(cloud, Engine.live);
		Assert.DoesNotContain(rainbow, Engine.live);
	}

	[Fact]
	public void WindShiftsWithinShiftLoopsRangesAndItsVolumeFollows() {
		Run("wait 12.1");
		Vector2 dir = manager.GetWindDir();
		float speed = manager.GetWindSpeed();
		Assert.NotEqual(2f, speed);
		Assert.InRange(speed, 1f, 5f);
		Assert.InRange(dir.y / -dir.x, 0.25f, 4f);
		// Volume maps speed 1 to 5 onto 0.4 to 1: speed 3 gives 0.4 + 0.6 * 2 / 4 = 0.7.
		Assert.Equal(0.4f + 0.6f * (speed - 1) / 4, wind.volume, 4);
	}

	[Fact]
	public void EscapePausesCloudsAndClicksUntilEscapeOrResume() {
		Run("click");
		GameObject cloud = Cloud(1);
		Run("esc");
		Vector3 at = cloud.transform.position;
		Run("wait 1");
		// Press bypasses Run, so the click reaches the cloud even while the game is paused, and it
		// must do nothing.
		Press(cloud);
		Assert.True(Shown("PauseCanvas"));
		Assert.Equal(at, cloud.transform.position);
		Assert.Equal(0, dash.plays);
		Run("esc");
		Run("wait 0.1");
		Assert.False(Shown("PauseCanvas"));
		Assert.NotEqual(at, cloud.transform.position);
		Run("esc");
		Run("resume");
		Press(cloud);
		Assert.False(Shown("PauseCanvas"));
		Assert.Equal(1, dash.plays);
	}

	[Fact]
	public void AboutTogglesTheInfoPanelAndResumeHidesIt() {
		Run("esc");
		Run("about");
		Assert.True(Shown("InfoPanel"));
		Run("about");
		Assert.False(Shown("InfoPanel"));
		Run("about");
		Run("resume");
		Assert.False(Shown("InfoPanel"));
	}

	[Fact]
	public void ResetGoesBackToTheTitleWithScoreZero() {
		Run("click");
		Press(Cloud(1));
		Run("wait 2");
		Assert.Equal("1", score.text);
		Run("esc");
		Run("reset");
		Assert.True(Shown("TitleCanvas"));
		Assert.Equal("0", score.text);
		Assert.False(score.enabled);
		GameObject cloud = Cloud(1);
		Press(cloud);
		Assert.Equal(1, dash.plays);
		Assert.False(Shown("TitleCanvas"));
		Press(cloud);
		Assert.Equal(2, dash.plays);
	}

	[Fact]
	public void HomeEndsTheRun() {
		Run("esc");
		Run("home");
		Assert.True(Application.quit);
	}
}
