// Stand-in for the Unity engine: legacy Animation (clips, states, what plays) and ParticleSystem; both only record.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object { }

	[Serializable]
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public bool enabled;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] => states.Find(s => s.name == name);
		public bool isPlaying => states.Exists(s => s.enabled);
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		/// <summary>Plays the named state alone (it loops until stopped); false if there is no such state.</summary>
		public bool Play(string name)
		{
			var st = this[name];
			if (st == null) return false;
			foreach (var s in states) s.enabled = ReferenceEquals(s, st);
			return true;
		}
		public void CrossFade(string name, float fadeLength) => Play(name);
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startSize = 1f;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
