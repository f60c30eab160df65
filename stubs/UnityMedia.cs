// Stand-in for the Unity engine's sound, animation, rendering and camera components. There is no
// speaker and no screen: a sound prints its clip's name, and the rest hold the values they are given.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// A clip with a name and a length; its samples are blank.
	/// </summary>
	public class AudioClip : Object {

		public float length;

		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	/// <summary>
	/// Play and PlayOneShot print the clip's name; isPlaying holds for the clip's length in game time.
	/// </summary>
	public class AudioSource : Component {

		public AudioClip clip;
		public float volume = 1;
		float _Until = -1;

		public bool isPlaying => Time.time < _Until;

		public void Play() {
			if(clip != null) {
				PlayOneShot(clip);
			}
		}

		public void PlayOneShot(AudioClip oneShot) {
			Debug.Log("sound " + oneShot.name);
			_Until = Math.Max(_Until, Time.time + oneShot.length);
		}

		public void Pause() {
			_Until = -1;
		}
	}

	public class AnimationState {
		public string name;
		public float speed = 1;
	}

	public class Animation : Component, IEnumerable {

		public List<AnimationState> States = new List<AnimationState>();

		public IEnumerator GetEnumerator() => States.GetEnumerator();
	}

	public class Material {
		public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer {
	}

	public class Camera : Component {
		public float nearClipPlane = 0.3f;
	}
}
