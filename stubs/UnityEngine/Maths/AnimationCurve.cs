// Stand-in for the Unity engine's AnimationCurve: plain maths, no engine.
namespace UnityEngine
{
	// Cubic Hermite segments between keys; outside the keys the end values hold.
	public class AnimationCurve
	{
		float[] times, values, inTangents, outTangents;

		AnimationCurve(float[] times, float[] values, float[] inTangents, float[] outTangents)
		{
			this.times = times;
			this.values = values;
			this.inTangents = inTangents;
			this.outTangents = outTangents;
		}

		// Flat tangents at both ends, so it starts and stops smoothly.
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new[] { timeStart, timeEnd }, new[] { valueStart, valueEnd }, new float[2], new float[2]);

		// A straight line between two keys.
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd > timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new[] { timeStart, timeEnd }, new[] { valueStart, valueEnd }, new[] { slope, slope }, new[] { slope, slope });
		}

		public float Evaluate(float time)
		{
			int n = times.Length;
			if (n == 0) return 0f;
			if (time <= times[0]) return values[0];
			if (time >= times[n - 1]) return values[n - 1];
			int i = 0;
			while (time > times[i + 1]) i++;
			float dt = times[i + 1] - times[i];
			if (dt <= 0f) return values[i + 1];
			float s = (time - times[i]) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * values[i] + (s3 - 2f * s2 + s) * outTangents[i] * dt
				+ (-2f * s3 + 3f * s2) * values[i + 1] + (s3 - s2) * inTangents[i + 1] * dt;
		}
	}
}
