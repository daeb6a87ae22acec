// Stands in for the Unity engine: keyframed curves evaluated as cubic Hermite segments.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default, Loop, PingPong }

	public struct Keyframe
	{
		internal float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		internal Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> keys = new List<Keyframe>();
		public WrapMode preWrapMode, postWrapMode;

		public AnimationCurve(params Keyframe[] keys) { foreach (var k in keys) AddKey(k); }

		/// <summary>A straight line from (t0, v0) to (t1, v1).</summary>
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float slope = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
		}

		/// <summary>Flat at both ends, so it starts and stops gently.</summary>
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1)
		{
			return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		}

		/// <summary>Inserts the key in time order and returns its index.</summary>
		public int AddKey(Keyframe key)
		{
			int i = keys.FindIndex(k => k.time > key.time);
			if (i < 0) i = keys.Count;
			keys.Insert(i, key);
			return i;
		}

		internal float length { get { return keys.Count == 0 ? 0 : keys[keys.Count - 1].time; } }

		/// <summary>Folds t into the keyed span by the wrap mode on that side.</summary>
		internal static float Wrap(float t, float start, float end, WrapMode mode)
		{
			float span = end - start;
			if (span <= 0 || (mode != WrapMode.Loop && mode != WrapMode.PingPong))
				return Mathf.Clamp(t, start, end);
			float u = (t - start) % (2 * span);
			if (u < 0) u += 2 * span;
			if (mode == WrapMode.Loop) return start + u % span;
			return start + (u > span ? 2 * span - u : u);
		}

		internal float Evaluate(float t)
		{
			if (keys.Count == 0) return 0;
			float first = keys[0].time, last = keys[keys.Count - 1].time;
			t = Wrap(t, first, last, t < first ? preWrapMode : postWrapMode);
			for (int i = 1; i < keys.Count; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0) return b.value;
				float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
					+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Count - 1].value;
		}
	}
}
