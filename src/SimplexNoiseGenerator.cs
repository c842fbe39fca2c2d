using UnityEngine;

/// <summary>
/// Two-dimensional simplex noise, values between about -1 and 1, smooth over a cell of scaleX by
/// scaleY. GetBool tells whether the noise at a column and row lies below the threshold; offset
/// moves the noise along x, so each seed gives another tower.
/// </summary>
public class SimplexNoiseGenerator
{
	static readonly int[][] _Gradients = {
		new[] {1, 1}, new[] {-1, 1}, new[] {1, -1}, new[] {-1, -1},
		new[] {1, 0}, new[] {-1, 0}, new[] {0, 1}, new[] {0, -1}
	};

	static readonly int[] _Permutation = MakePermutation();

	public float threshold;
	public float scaleX = 1f;
	public float scaleY = 1f;
	public float offset;

	public bool GetBool(int x, int y)
	{
		return Noise(x / scaleX + offset, y / scaleY) < threshold;
	}

	static int[] MakePermutation()
	{
		// A fixed shuffle of 0..255 (the same on every machine), repeated once to spare the wrap.
		var p = new int[512];
		for (int i = 0; i < 256; i++) p[i] = i;
		var random = new System.Random(256);
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = p[i];
			p[i] = p[j];
			p[j] = t;
		}
		for (int i = 0; i < 256; i++) p[i + 256] = p[i];
		return p;
	}

	static float Noise(float x, float y)
	{
		const float f2 = 0.36602540378f; // (sqrt(3) - 1) / 2
		const float g2 = 0.2113248654f; // (3 - sqrt(3)) / 6

		// Skew into the simplex grid to find the cell, then unskew its corner back.
		float s = (x + y) * f2;
		int i = Mathf.FloorToInt(x + s);
		int j = Mathf.FloorToInt(y + s);
		float t = (i + j) * g2;
		float x0 = x - (i - t);
		float y0 = y - (j - t);

		// The lower or the upper triangle of the cell.
		int i1 = x0 > y0 ? 1 : 0;
		int j1 = 1 - i1;

		float x1 = x0 - i1 + g2;
		float y1 = y0 - j1 + g2;
		float x2 = x0 - 1f + 2f * g2;
		float y2 = y0 - 1f + 2f * g2;

		int ii = i & 255;
		int jj = j & 255;

		float n = Corner(_Permutation[ii + _Permutation[jj]], x0, y0)
			+ Corner(_Permutation[ii + i1 + _Permutation[jj + j1]], x1, y1)
			+ Corner(_Permutation[ii + 1 + _Permutation[jj + 1]], x2, y2);

		return 70f * n;
	}

	static float Corner(int hash, float x, float y)
	{
		float t = 0.5f - x * x - y * y;
		if (t < 0) return 0;
		int[] g = _Gradients[hash & 7];
		t *= t;
		return t * t * (g[0] * x + g[1] * y);
	}
}
