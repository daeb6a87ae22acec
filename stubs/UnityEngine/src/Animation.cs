// Stands in for the Unity engine: the legacy Animation component, which plays clips of curves onto properties.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal readonly List<Tuple<string, Type, string, AnimationCurve>> curves = new List<Tuple<string, Type, string, AnimationCurve>>();

		/// <summary>Animates a property ("localPosition.x", "_Color.a", ...) of the component of that type on the object at the path.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(Tuple.Create(relativePath, type, propertyName, curve));
		}

		internal float length { get { return curves.Count == 0 ? 0 : curves.Max(c => c.Item4.length); } }

		/// <summary>Only a legacy clip can be played by the Animation component.</summary>
		public bool legacy { get; set; }
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal float time;
		internal bool playing;
	}

	public sealed class Animation : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public WrapMode wrapMode { get; set; }

		/// <summary>A clip added under a name in use replaces the old one; a clip not marked legacy is not added.</summary>
		public void AddClip(AnimationClip clip, string newName) { if (clip.legacy) states[newName] = new AnimationState { clip = clip }; }

		/// <summary>Starts the clip from its beginning, unless it is playing already, and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState state;
			if (!states.TryGetValue(animation, out state)) return false;
			foreach (var other in states.Values.Where(s => s != state)) other.playing = false;
			if (!state.playing) state.time = 0;
			state.playing = true;
			return true;
		}

		public AnimationState this[string name] { get { AnimationState s; states.TryGetValue(name, out s); return s; } }

		/// <summary>Moves playing clips on and sets their properties; a clip that does not loop stops at its end value.</summary>
		internal void Sample(float deltaTime)
		{
			foreach (var state in states.Values.Where(s => s.playing))
			{
				state.time += deltaTime;
				float length = state.clip.length, t = AnimationCurve.Wrap(state.time, 0, length, wrapMode);
				foreach (var c in state.clip.curves) Apply(c.Item1, c.Item2, c.Item3, c.Item4.Evaluate(t));
				if (state.time >= length && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong) state.playing = false;
			}
		}

		void Apply(string path, Type type, string property, float value)
		{
			var on = path == "" ? gameObject : transform.Find(path).gameObject;
			object target = type == typeof(Material) ? on.renderer.material : (object)on.GetComponent(type);
			if (target == null) return;
			var parts = property.Split('.');
			var name = target is Material && parts[0] == "_Color" ? "color" : parts[0];
			var member = target.GetType().GetProperty(name);
			if (parts.Length == 1) { member.SetValue(target, value); return; }
			var boxed = member.GetValue(target);
			boxed.GetType().GetField(parts[1]).SetValue(boxed, value);
			member.SetValue(target, boxed);
		}
	}
}
