using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs and opens its own scene through the start, then plays
/// typed commands on it as a player would.
/// </summary>
public abstract class Play {

	protected Play() {
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Constants.returnToMenu = true;
		Engine.Quitting = false;
	}

	protected static CourseController Course => CourseController.Instance;
	protected static MenuController Menu => Host.Controller.GetComponent<MenuController>();
	protected static Transform Ball => BallAttachmentController.Instance._BallTransform;
	protected static Transform Rig => BallAttachmentController.Instance._Transform;

	/// <summary>
	/// Opens a scene; a course opens at the given hole. Returns what it printed.
	/// </summary>
	protected static string Open(int scene, int hole = 0) {
		PlayerPrefs.SetInt("level", hole);
		return Printed(() => Host.Open(scene));
	}

	protected static string Do(params string[] lines) {
		return Printed(() => Array.ForEach(lines, Host.Do));
	}

	protected static string Printed(Action action) {
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			action();
		}
		finally {
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	/// <summary>
	/// Runs frames until done holds, for at most the given seconds of game time.
	/// </summary>
	protected static string Until(Func<bool> done, float seconds = 30) {
		return Printed(() => {
			for(float t = 0; t < seconds && !done(); t += Engine.Step) {
				Engine.Frame();
			}
			Assert.True(done(), "timed out");
		});
	}

	/// <summary>
	/// Runs frames and returns the value seen before each.
	/// </summary>
	protected static List<float> Sample(Func<float> value, int frames) {
		List<float> values = new List<float>();
		Until(() => {
			values.Add(value());
			return values.Count > frames;
		});
		return values;
	}

	/// <summary>
	/// Waits out the fly-over, places the ball where it starts and waits for the power meter.
	/// </summary>
	protected static void Aim() {
		Until(() => !BallAttachmentController.Instance._IsOverView);
		Do("click HitBallButton");
		Until(() => Course._GamePowerPanel.activeSelf);
	}

	/// <summary>
	/// Hits the ball once the rising meter reaches the power.
	/// </summary>
	protected static string Shoot(float power) {
		Until(() => Course._PowerValue >= power);
		return Do("click HitBallButton");
	}

	protected static string HoleInOne() {
		Aim();
		return Shoot(60) + Until(() => Course._endGamePanel.activeSelf);
	}

	protected static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " wanted, " + actual + " found");
	}
}
