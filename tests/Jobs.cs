/*
 * Drives the game end to end. Each test starts from the state the Play constructor resets, loads a
 * scene with Open, and plays it with typed commands through Do. Until and Sample run frames until
 * a condition holds. Assertions read the public fields of the menu and course controllers, along
 * with the text printed while each helper ran, which carries the sound, ad, URL and analytics
 * lines. PlayerPrefs, the controller singletons and the time scale are shared, so the assembly
 * turns off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, named by its number.
/// </summary>
public class Jobs : Play {

	/// <summary>
	/// Bests are read from levelbest plus the zero-based level index. So label 0 shows 3 and label
	/// 19 shows 4, while label 1, with no key stored, shows dashes; courseCount is both shown and
	/// copied into Constants.
	/// </summary>
	[Fact]
	public void M1_MenuShowsBestsAndTheirTotal() {
		PlayerPrefs.SetInt("levelbest0", 3);
		PlayerPrefs.SetInt("levelbest19", 4);
		PlayerPrefs.SetInt("courseCount", 7);
		string printed = Open(0);
		Assert.Equal("Best: 3", Menu._LevelBestLabels[0].text);
		Assert.Equal("Best: --", Menu._LevelBestLabels[1].text);
		Assert.Equal("Best: 4", Menu._LevelBestLabels[19].text);
		Assert.Equal("7", Menu.totalShots.text);
		Assert.Equal(7, Constants.courseCount);
		Assert.Contains("AdMob: interstitial loaded", printed);
	}

	/// <summary>
	/// Nothing resets PlayerPrefs between the two Opens, so the second start shows the level panel
	/// instead of a course only because of state the first start left behind.
	/// </summary>
	[Fact]
	public void M2_StartGoesToTheFirstHoleOnceThenToTheLevels() {
		Open(0);
		// The short wait lets the scene load requested by the click take effect before the loaded
		// level is read.
		Do("click startGame", "wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, Course._HoleIndex);
		Open(0);
		Do("click startGame");
		Assert.True(Menu._LevelSelectionPanel.activeSelf);
		Assert.False(Menu._MainPanel.activeSelf);
		Assert.Equal("1", Menu._LevelsPanel.centeredObject.name);
	}

	/// <summary>
	/// The cases trace five levels per course scene. Level 5 is hole index 4 of scene 1, and levels
	/// 6, 11 and 16 open scenes 2, 3 and 4 at hole 0.
	/// </summary>
	[Theory]
	[InlineData(5, 1, 4)]
	[InlineData(6, 2, 0)]
	[InlineData(11, 3, 0)]
	[InlineData(16, 4, 0)]
	public void M3_PlayOpensTheCentredLevel(int level, int scene, int hole) {
		Open(0);
		Do("click startGame", "center " + level, "click PlayButton");
		Assert.True(Menu._LoadingPanel.activeSelf);
		// Before loading, levelNR holds the zero-based level, 4 for level 5. Once the course has
		// opened it holds the level itself.
		Assert.Equal(level - 1, PlayerPrefs.GetInt("levelNR"));
		Do("wait 0.1");
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal(hole, Course._HoleIndex);
		Assert.Equal(level, PlayerPrefs.GetInt("levelNR"));
	}

	/// <summary>
	/// The off state sets the listener volume to 0 and both button sprites to SoundOffButton. A
	/// second click restores volume 1.
	/// </summary>
	[Fact]
	public void M4_SoundTurnsOffAndOn() {
		Open(0);
		Do("click SoundButton");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("SoundOffButton", Menu._SoundButton.normalSprite);
		Assert.Equal("SoundOffButton", Menu._SoundButton.pressedSprite);
		Do("click SoundButton");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("SoundOnButton", Menu._SoundButton.normalSprite);
	}

	/// <summary>
	/// playedBefore is set so that start opens the level panel rather than a course. Escape there
	/// goes back to the main panel, and Escape on the main panel sets Engine.Quitting.
	/// </summary>
	[Fact]
	public void M5_BackKeyOnEachMenuPanel() {
		PlayerPrefs.SetInt("playedBefore", 1);
		Open(0);
		Do("click startGame", "key Escape");
		Assert.True(Menu._MainPanel.activeSelf);
		Assert.False(Menu._LevelSelectionPanel.activeSelf);
		Assert.False(Engine.Quitting);
		Do("key Escape");
		Assert.True(Engine.Quitting);
	}

	/// <summary>
	/// Both buttons open the same default URL and differ only in the analytics category and
	/// dimension they send.
	/// </summary>
	[Fact]
	public void M6_MoreGamesAndTheBannerOpenThePortal() {
		Open(0);
		string printed = Do("click playMore");
		Assert.Contains("OpenURL " + Constants.defaultURL, printed);
		Assert.Contains("analytics hit t=event&ec=More Games&cd=ButtonClicked&sc=end", printed);
		printed = Do("click OpenAd");
		Assert.Contains("OpenURL " + Constants.defaultURL, printed);
		Assert.Contains("analytics hit t=event&ec=InternalAds&cd=AdClicked&sc=end", printed);
	}

	/// <summary>
	/// Quitting from the pause menu lands on the level panel with time running again, and
	/// returnToMenu, set true by the constructor, is still true afterwards.
	/// </summary>
	[Fact]
	public void M7_QuittingACourseGoesStraightToTheLevels() {
		PlayerPrefs.SetInt("playedBefore", 1);
		Open(1, 1);
		Do("click MenuButton", "click QuitButton", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Menu._LevelSelectionPanel.activeSelf);
		Assert.True(Constants.returnToMenu);
	}

	/// <summary>
	/// The yaw difference across a one-second wait is 10 degrees and the pitch stays at 20. Both
	/// are compared to one decimal place.
	/// </summary>
	[Fact]
	public void M8_MenuCameraTurns() {
		Open(0);
		Transform camera = Engine.Objects.Single(g => g.GetComponent<MenuCameraController>() != null).transform;
		Do("wait 1");
		float yaw = camera.rotation.eulerAngles.y;
		Do("wait 1");
		// The difference is taken between two readings, so the turn rate is checked without
		// depending on where the turn began.
		Assert.Equal(10, camera.rotation.eulerAngles.y - yaw, 1);
		Assert.Equal(20, camera.rotation.eulerAngles.x, 1);
	}

	/// <summary>
	/// Open with no hole argument starts at hole 0 and sets levelNR to 1. One second in, the
	/// fly-over is still running with the rig yaw between 39 and 42.
	/// </summary>
	[Fact]
	public void C1_CourseOpensWithTheFlyOverThenWaitsAtTheStart() {
		Open(1);
		Assert.Equal(1, PlayerPrefs.GetInt("levelNR"));
		Do("wait 1");
		Assert.True(BallAttachmentController.Instance._IsOverView);
		Assert.InRange(Rig.rotation.eulerAngles.y, 39, 42);
		Until(() => !BallAttachmentController.Instance._IsOverView);
		Do("wait 0.1");
		Near(Course._Holes[0]._Start.position, Ball.position);
		Near(Ball.position, Rig.position);
		Assert.Equal("Place Ball", Course._HitBallLabel.text);
	}

	/// <summary>
	/// Holding Left moves the ball further in the second 0.1 seconds than in the first, so the
	/// slide speeds up while held. DirectionButtonRelease ends each hold.
	/// </summary>
	[Fact]
	public void C2_ArrowButtonsSlideTheBallFasterWhileHeld() {
		Open(1, 1);
		Until(() => !BallAttachmentController.Instance._IsOverView);
		float x = Ball.position.x;
		Do("click LeftButton", "wait 0.1");
		float first = x - Ball.position.x;
		Do("wait 0.1");
		Assert.True(x - Ball.position.x - first > first);
		Do("click DirectionButtonRelease", "wait 0.1", "click RightButton", "wait 0.4", "click DirectionButtonRelease", "wait 0.1");
		Assert.True(Ball.position.x > x);
		// Pressing the hit button while placing confirms the spot. The label switches to Hit Ball
		// and the hole's first start cube is hidden.
		Do("click HitBallButton");
		Assert.Equal("Hit Ball", Course._HitBallLabel.text);
		Assert.False(Course._Holes[1]._StartCubes[0].activeSelf);
	}

	/// <summary>
	/// Half a second on Left brings the yaw between 300 and 359, turning left past zero. A drag of
	/// -20 then turns 4 degrees further, which is 0.2 degrees per drag unit.
	/// </summary>
	[Fact]
	public void C3_AimTurnsByButtonsAndDrags() {
		Open(1, 1);
		Aim();
		Do("click LeftButton", "wait 0.5", "click DirectionButtonRelease", "wait 0.1");
		float yaw = Rig.rotation.eulerAngles.y;
		Assert.True(yaw > 300 && yaw < 359);
		Do("drag -20");
		Assert.Equal(yaw - 4, Rig.rotation.eulerAngles.y, 1);
	}

	/// <summary>
	/// The bar shows the power divided by 100. The hit counts one stroke and sets the ball's
	/// velocity to the aim direction times that power, so power 40 gives speed 40 along
	/// Rig.forward.
	/// </summary>
	[Fact]
	public void C4_HitSendsTheBallWithTheMetersPowerAlongTheAim() {
		Open(1, 1);
		Aim();
		Do("drag 100");
		Do("wait 0.5");
		Assert.Equal(Course._PowerValue / 100, Course._PowerBar.value);
		float power = Course._PowerValue;
		string printed = Do("click HitBallButton");
		Assert.Contains("sound BallHit", printed);
		Assert.Equal("Hits: 1", Course._HitsLabel.text);
		Near(Rig.forward * power, BallAttachmentController.Instance._BallRigidBody.velocity);
	}

	/// <summary>
	/// Each hit waits until the meter is at 2 or below, keeping the shots weak. The loop then waits
	/// for the arrow, shown once the ball stops, or for the end panel.
	/// </summary>
	[Fact]
	public void C5_StoppedBallIsAimedAtTheHoleAndTheNinthHitEndsIt() {
		Open(1, 1);
		Aim();
		Do("drag 100");
		for(int hits = 0; hits < 9; hits++) {
			Until(() => Course._GamePowerPanel.activeSelf && Course._PowerValue <= 2);
			Do("click HitBallButton");
			Until(() => Course._Arrow.activeSelf || Course._endGamePanel.activeSelf);
			// Only the first stop is checked: the rig must then face from the ball toward the cup.
			if(hits == 0) {
				Vector3 toCup = Course._Holes[1]._End.position - Ball.position;
				Near(toCup.normalized, Rig.forward);
			}
		}
		Assert.Equal("Hole In\n9 Hits", Course._endGameLabel.text);
		Near(Course._Holes[1]._End.position, Ball.position);
	}

	/// <summary>
	/// After 5.1 seconds the course audio is playing. Scoring ends it and plays Applause and
	/// BallGoal, and a best of 1 is stored under the zero-based key levelbest1.
	/// </summary>
	[Fact]
	public void C6_HoleInOneIsCheeredAndKept() {
		Open(1, 1);
		Do("wait 5.1");
		Assert.True(Course.audio.isPlaying);
		string printed = HoleInOne();
		Assert.Equal("Hole In One!", Course._endGameLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("levelbest1"));
		Assert.Contains("sound Applause", printed);
		Assert.Contains("sound BallGoal", printed);
		Assert.False(Course.audio.isPlaying);
		// About two seconds after the goal, BallInGoal is printed and the course audio is playing
		// again.
		printed = Do("wait 2.1");
		Assert.Contains("sound BallInGoal", printed);
		Assert.True(Course.audio.isPlaying);
	}

	/// <summary>
	/// A power-95 shot leaves the bounds and prints Ah. Continue keeps hole 1, puts the ball one
	/// unit above its start and turns the rig to face +z.
	/// </summary>
	[Fact]
	public void C7_OutOfBoundsThenContinueFromWhereItWasHit() {
		Open(1, 1);
		Aim();
		Do("drag 150");
		Shoot(95);
		string printed = Until(() => Course._endGamePanel.activeSelf);
		Assert.Equal("Out Of\nBounds", Course._endGameLabel.text);
		Assert.Contains("sound Ah", printed);
		Do("click continueGame");
		Until(() => Course._GamePowerPanel.activeSelf);
		Assert.Equal(1, Course._HoleIndex);
		Assert.False(Course._endGamePanel.activeSelf);
		Near(Course._Holes[1]._Start.position + Vector3.up, Ball.position);
		Near(new Vector3(0, 0, 1), Rig.forward);
	}

	/// <summary>
	/// Continue after a goal moves to hole index 2, activates it and sets the ball on its start.
	/// Restart keeps hole 2, zeroes the hits and returns the ball to within one unit of the start.
	/// </summary>
	[Fact]
	public void C8_ContinueAfterAGoalOpensTheNextHoleAndRestartReplays() {
		Open(1, 1);
		HoleInOne();
		Do("click continueGame", "wait 0.1");
		Assert.Equal(2, Course._HoleIndex);
		Assert.True(Course._Holes[2].gameObject.activeSelf);
		Near(Course._Holes[2]._Start.position, Ball.position);
		Aim();
		Shoot(20);
		Do("wait 0.5", "click restartGame", "wait 0.1");
		Assert.Equal(2, Course._HoleIndex);
		Assert.Equal("Hits: 0", Course._HitsLabel.text);
		Assert.InRange(Vector3.Distance(Course._Holes[2]._Start.position, Ball.position), 0, 1);
	}

	/// <summary>
	/// While paused, the time scale is 0, so a three-second wait leaves Time.time unchanged and the
	/// camera returns to the overview. The background command brings up the pause menu in place of
	/// the game panel.
	/// </summary>
	[Fact]
	public void C9_PauseStopsTimeAndBackgroundShowsThePauseMenu() {
		Open(1, 1);
		Do("click MenuButton");
		Assert.True(Course._MenuPanel.activeSelf);
		Assert.Equal(0, Time.timeScale);
		float time = Time.time;
		Do("wait 3");
		Assert.Equal(time, Time.time);
		Assert.True(BallAttachmentController.Instance._IsOverView);
		Do("click MenuButton");
		Assert.True(Course._GamePanel.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Do("background");
		Assert.True(Course._MenuPanel.activeSelf);
		Assert.False(Course._GamePanel.activeSelf);
	}

	/// <summary>
	/// The test opens the rate panel itself. Closing it hides the panel and shows the end panel.
	/// </summary>
	[Fact]
	public void C10_RateOpensTheRateAddressAndClosingShowsTheEnd() {
		Open(1, 1);
		string printed = Do("click gotoRate");
		Assert.Contains("OpenURL " + Constants.rateURL, printed);
		Assert.Contains("ec=RateMeWindow&cd=RateClicked", printed);
		Course._rateMePanel.SetActive(true);
		Do("click closeRate");
		Assert.False(Course._rateMePanel.activeSelf);
		Assert.True(Course._endGamePanel.activeSelf);
	}

	/// <summary>
	/// With no ad loaded at open, the first show prints that there is none, and a later show during
	/// Open is shown and dismissed, leaving an ad loaded. Showing an ad brings back the game panel
	/// whether or not one was loaded.
	/// </summary>
	[Fact]
	public void C11_AdsAtTheStartAndEachHoleBringTheGameBack() {
		AdmobAd.Instance().Loaded = false;
		string printed = Open(1, 1);
		Assert.Contains("AdMob: no interstitial to show", printed);
		Assert.Contains("AdMob: interstitial shown and dismissed", printed);
		Assert.True(AdmobAd.Instance().Loaded);
		Do("click MenuButton");
		AdmobAd.Instance().ShowInterstitialAd();
		Assert.True(Course._GamePanel.activeSelf);
		Assert.False(Course._MenuPanel.activeSelf);
		Assert.True(AdmobAd.Instance().Loaded);
		Do("click MenuButton");
		AdmobAd.Instance().Loaded = false;
		AdmobAd.Instance().ShowInterstitialAd();
		Assert.True(Course._GamePanel.activeSelf);
		Assert.True(AdmobAd.Instance().Loaded);
		AdmobAd.Instance().Loaded = false;
		Assert.Contains("AdMob: interstitial loaded", Do("click loadInterstitial"));
		Assert.True(AdmobAd.Instance().Loaded);
		// After a second course has opened, one show prints Ad dismissed exactly once.
		Open(2);
		string shown = Printed(() => AdmobAd.Instance().ShowInterstitialAd());
		Assert.Equal(1, shown.Split('\n').Count(l => l == "Ad dismissed"));
	}

	/// <summary>
	/// No Music sound in the first 4.9 seconds, one within the next 30 using a clip from the
	/// course's list, and a second within a further 30.2.
	/// </summary>
	[Fact]
	public void C12_MusicPlaysAfterTheDelayAndAgainLater() {
		Open(1, 1);
		string printed = Do("wait 4.9");
		Assert.DoesNotContain("sound Music", printed);
		printed = Do("wait 30");
		Assert.Contains(Course.audio.clip, Course._AudioClips);
		Assert.Single(printed.Split('\n'), l => l.StartsWith("sound Music"));
		printed += Do("wait 30.2");
		Assert.Equal(2, printed.Split('\n').Count(l => l.StartsWith("sound Music")));
	}

	[Fact]
	public void C13_MoreGamesFromACourse() {
		Open(1, 1);
		string printed = Do("click playMore");
		Assert.Contains("OpenURL " + Constants.defaultURL, printed);
		Assert.Contains("ec=More Games&cd=ButtonClicked", printed);
	}

	/// <summary>
	/// Output from every helper is gathered. The screen name carries scene and hole, so scene 2 at
	/// hole 1 sends Course2Hole1.
	/// </summary>
	[Fact]
	public void C14_ScreenChangesGoToAnalytics() {
		string printed = Open(2, 1);
		printed += Do("click MenuButton", "click MenuButton");
		printed += HoleInOne();
		Assert.Contains("t=screenview&cd=Course2Hole1", printed);
		Assert.Contains("t=screenview&cd=pause", printed);
		Assert.Contains("t=screenview&cd=unpause", printed);
		Assert.Contains("t=screenview&cd=EndLevelScreen", printed);
	}

	/// <summary>
	/// On hole 3, a power-60 shot enters the chute. The ball is hidden for about one second, then
	/// reappears at ChuteExit moving at speed 10 along the exit's forward direction.
	/// </summary>
	[Fact]
	public void P1_ChuteTakesTheBallToItsExit() {
		Open(1, 3);
		Aim();
		Shoot(60);
		string printed = Until(() => !Ball.gameObject.activeSelf);
		Assert.Contains("sound BallInGoal", printed);
		float vanished = Time.time;
		Until(() => Ball.gameObject.activeSelf);
		Assert.Equal(1, Time.time - vanished, 1);
		Transform exit = Engine.Objects.Single(g => g.name == "ChuteExit").transform;
		Near(exit.position, Ball.position);
		Near(exit.forward * 10, BallAttachmentController.Instance._BallRigidBody.velocity);
	}

	/// <summary>
	/// The test replaces the wall's end position. Sample returns 151 readings for 150 frames, and
	/// the wall must come within 3 of each end's x.
	/// </summary>
	[Theory]
	[InlineData(-6, 1, 25)]
	[InlineData(0, 0, 0)]
	public void P2_MovingWallGoesToItsEndAndBackAgain(float x, float y, float z) {
		Open(1, 2);
		MovingWallController wall = Engine.Objects.Single(g => g.name == "MovingWall").GetComponent<MovingWallController>();
		wall._EndPosition = new Vector3(x, y, z);
		List<float> xs = Sample(() => wall.transform.localPosition.x, 150);
		Assert.True(xs.Min() < wall._EndPosition.x + 3 && xs.Max() > wall._StartPosition.x - 3);
		// A turn is a sign change between consecutive steps. Readings 1, 2, 1 give (1-2)*(2-1) =
		// -1, which counts one turn.
		int turns = Enumerable.Range(2, xs.Count - 2).Count(i => (xs[i] - xs[i - 1]) * (xs[i - 1] - xs[i - 2]) < 0);
		Assert.True(turns >= 3);
	}

	/// <summary>
	/// The hit itself prints one BallHit line. At power 11 the wall contact adds a second, while at
	/// 95 only the hit's own line is counted, as the rule in the name describes.
	/// </summary>
	[Theory]
	[InlineData(11, 2)]
	[InlineData(95, 1)]
	public void P3_WallHitSoundsUnlessOneIsPlaying(float power, int sounds) {
		Open(1, 1);
		Aim();
		Do("drag 900");
		string printed = Shoot(power) + Do("wait 1.5");
		Assert.Equal(sounds, printed.Split('\n').Count(l => l == "sound BallHit"));
	}

	/// <summary>
	/// The arrow points along the aim. Over 111 readings its height spans 4.5 to 5.5 units and both
	/// rises and falls appear.
	/// </summary>
	[Fact]
	public void P4_ArrowFollowsTheAimAndBobs() {
		Open(1, 1);
		Aim();
		Do("drag 100", "wait 0.1");
		Transform arrow = Course._Arrow.transform;
		Near(Rig.forward, arrow.forward);
		List<float> ys = Sample(() => arrow.position.y, 110);
		Assert.InRange(ys.Max() - ys.Min(), 4.5f, 5.5f);
		Assert.Contains(ys.Skip(1).Zip(ys, (y, before) => y > before), up => up);
		Assert.Contains(ys.Skip(1).Zip(ys, (y, before) => y > before), up => !up);
	}

	/// <summary>
	/// The first mesh under hole 1 stays opaque during the fly-over and is drawn at alpha 0.8 once
	/// the camera sits behind the ball.
	/// </summary>
	[Fact]
	public void P5_WallBetweenCameraAndBallTurnsSeeThrough() {
		Open(1, 1);
		Renderer wall = Course._Holes[1].GetComponentInChildren<MeshRenderer>();
		Do("wait 1");
		Assert.Equal(1, wall.material.color.a);
		Until(() => !BallAttachmentController.Instance._IsOverView);
		Do("wait 0.1");
		Assert.Equal(0.8f, wall.material.color.a);
	}

	/// <summary>
	/// The same mesh's renderer is off while aiming and back on one second after a power-30 shot.
	/// </summary>
	[Fact]
	public void P6_OccluderIsHiddenUntilClear() {
		Open(1, 1);
		Renderer wall = Course._Holes[1].GetComponentInChildren<MeshRenderer>();
		Aim();
		Assert.False(wall.enabled);
		Shoot(30);
		Do("wait 1");
		Assert.True(wall.enabled);
	}

	/// <summary>
	/// Every animation state of the piece on hole 4 runs at speed 2.
	/// </summary>
	[Fact]
	public void P7_AnimatedPiecePlaysAtItsSpeed() {
		Open(1, 4);
		Do("wait 0.1");
		Animation windmill = Course._Holes[4].GetComponentInChildren<Animation>();
		Assert.All(windmill.States, state => Assert.Equal(2, state.speed));
	}
}
