// Stand-in for the Unity engine's Matrix4x4: plain maths, no engine.
using System;

namespace UnityEngine
{
	// Column vectors: a point p maps to M * p, so the translation sits in m03, m13, m23.
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			var m = new Matrix4x4();
			m.m00 = (1f - 2f * (y * y + z * z)) * s.x;
			m.m10 = 2f * (x * y + w * z) * s.x;
			m.m20 = 2f * (x * z - w * y) * s.x;
			m.m01 = 2f * (x * y - w * z) * s.y;
			m.m11 = (1f - 2f * (x * x + z * z)) * s.y;
			m.m21 = 2f * (y * z + w * x) * s.y;
			m.m02 = 2f * (x * z + w * y) * s.z;
			m.m12 = 2f * (y * z - w * x) * s.z;
			m.m22 = (1f - 2f * (x * x + y * y)) * s.z;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public Matrix4x4 transpose => FromRows(new float[]
		{
			m00, m10, m20, m30,
			m01, m11, m21, m31,
			m02, m12, m22, m32,
			m03, m13, m23, m33,
		});

		// Gauss-Jordan with partial pivoting; a singular matrix gives all zeros.
		public Matrix4x4 inverse
		{
			get
			{
				float[] a = ToRows();
				double[,] g = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++) g[r, c] = a[r * 4 + c];
					g[r, 4 + r] = 1.0;
				}
				for (int col = 0; col < 4; col++)
				{
					int pivot = col;
					for (int r = col + 1; r < 4; r++)
						if (Math.Abs(g[r, col]) > Math.Abs(g[pivot, col])) pivot = r;
					if (Math.Abs(g[pivot, col]) < 1e-12) return new Matrix4x4();
					if (pivot != col)
						for (int c = 0; c < 8; c++)
						{
							double t = g[col, c];
							g[col, c] = g[pivot, c];
							g[pivot, c] = t;
						}
					double p = g[col, col];
					for (int c = 0; c < 8; c++) g[col, c] /= p;
					for (int r = 0; r < 4; r++)
					{
						if (r == col || g[r, col] == 0.0) continue;
						double f = g[r, col];
						for (int c = 0; c < 8; c++) g[r, c] -= f * g[col, c];
					}
				}
				float[] o = new float[16];
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++) o[r * 4 + c] = (float)g[r, 4 + c];
				return FromRows(o);
			}
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float px = m00 * v.x + m01 * v.y + m02 * v.z + m03;
			float py = m10 * v.x + m11 * v.y + m12 * v.z + m13;
			float pz = m20 * v.x + m21 * v.y + m22 * v.z + m23;
			float pw = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			return new Vector3(px / pw, py / pw, pz / pw);
		}

		// Affine only: no divide by w.
		public Vector3 MultiplyPoint3x4(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z + m03,
			m10 * v.x + m11 * v.y + m12 * v.z + m13,
			m20 * v.x + m21 * v.y + m22 * v.z + m23);

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z,
			m10 * v.x + m11 * v.y + m12 * v.z,
			m20 * v.x + m21 * v.y + m22 * v.z);

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] x = a.ToRows(), y = b.ToRows(), o = new float[16];
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					o[r * 4 + c] = x[r * 4] * y[c] + x[r * 4 + 1] * y[4 + c] + x[r * 4 + 2] * y[8 + c] + x[r * 4 + 3] * y[12 + c];
			return FromRows(o);
		}

		float[] ToRows() => new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };

		static Matrix4x4 FromRows(float[] a) => new Matrix4x4
		{
			m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3],
			m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
			m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11],
			m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15],
		};
	}
}
