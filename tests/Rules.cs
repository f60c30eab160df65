/*
 * Checks the branches the job tests rely on: the replacement rule for stored bests, the meter's
 * turning points, the states in which out-of-bounds is ignored, the tutorial sequence, and which
 * scene follows a course's last hole.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class Rules : Play {

	/// <summary>
	/// Scene 2 hole 1 is zero-based level 6, the key the menu reads too. A stored 5 becomes 1, a
	/// stored 0 stays, and with no key 1 is written.
	/// </summary>
	[Theory]
	[InlineData(-1, 1)]
	[InlineData(5, 1)]
	[InlineData(0, 0)]
	public void BestIsKeptOnlyWhenLowerUnderTheMenusKey(int stored, int kept) {
		if(stored >= 0) {
			PlayerPrefs.SetInt("levelbest6", stored);
		}
		Open(2, 1);
		HoleInOne();
		Assert.Equal(kept, PlayerPrefs.GetInt("levelbest6"));
		Open(0);
		Assert.Equal("Best: " + kept, Menu._LevelBestLabels[6].text);
	}

	[Fact]
	public void PowerMeterTurnsAt1And100() {
		Open(1, 1);
		Aim();
		List<float> powers = Sample(() => Course._PowerValue, 250);
		Assert.Equal(100, powers.Max());
		Assert.Equal(1, powers.Min());
		Assert.True(powers.Last() > 1 && powers.Last() < powers.Max());
	}

	/// <summary>
	/// Out-of-bounds is ignored while placing, while aiming and while paused. After unpausing
	/// mid-flight it ends the hole.
	/// </summary>
	[Fact]
	public void OutOfBoundsIsIgnoredWhilePlacingPausedOrStopped() {
		Open(1, 1);
		Course.IsOutOfBounds(Course.gameObject);
		Assert.False(Course._endGamePanel.activeSelf);
		Aim();
		Course.IsOutOfBounds(Course.gameObject);
		Assert.False(Course._endGamePanel.activeSelf);
		Shoot(30);
		Do("click MenuButton");
		Course.IsOutOfBounds(Course.gameObject);
		Assert.False(Course._endGamePanel.activeSelf);
		Do("click MenuButton");
		Course.IsOutOfBounds(Course.gameObject);
		Assert.Equal("Out Of\nBounds", Course._endGameLabel.text);
	}

	/// <summary>
	/// On hole 0, hits and the menu button do nothing. Each step shows alone for about three
	/// seconds, then the arrow appears.
	/// </summary>
	[Fact]
	public void TutorialShowsThreeStepsAndIgnoresMenuAndHit() {
		Open(1, 0);
		Until(() => !BallAttachmentController.Instance._IsOverView);
		Do("click HitBallButton", "click HitBallButton", "click MenuButton");
		Assert.Equal("Hits: 0", Course._HitsLabel.text);
		Assert.False(Course._MenuPanel.activeSelf);
		Assert.Equal(1, Time.timeScale);
		GameObject[] steps = { Course._TutorialObject0, Course._TutorialObject1, Course._TutorialObject2 };
		foreach(GameObject step in steps) {
			Assert.Equal(new[] { step }, steps.Where(s => s.activeSelf));
			Do("wait 3.1");
		}
		Assert.DoesNotContain(steps, s => s.activeSelf);
		Assert.True(Course._Arrow.activeSelf);
	}

	[Theory]
	[InlineData(1, 2)]
	[InlineData(2, 3)]
	[InlineData(3, 4)]
	[InlineData(4, 0)]
	public void PastTheLastHoleComesTheNextCourseOrTheMenu(int scene, int next) {
		PlayerPrefs.SetInt("playedBefore", 1);
		Open(scene, 4);
		HoleInOne();
		Do("click continueGame", "wait 0.1");
		Assert.Equal(next, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		if(next > 0) {
			Assert.Equal(0, Course._HoleIndex);
			Assert.Equal((next - 1) * 5 + 1, PlayerPrefs.GetInt("levelNR"));
		}
		else {
			Assert.True(Menu._LevelSelectionPanel.activeSelf);
		}
	}
}
