// Stand-in for the Unity engine's Quaternion: a rotation, made from and read as Euler angles in degrees.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		/// <summary>Rotation by z around Z, then x around X, then y around Y (degrees), as the engine does.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360.0;
			double hy = y * Math.PI / 360.0;
			double hz = z * Math.PI / 360.0;
			double sx = Math.Sin(hx);
			double cx = Math.Cos(hx);
			double sy = Math.Sin(hy);
			double cy = Math.Cos(hy);
			double sz = Math.Sin(hz);
			double cz = Math.Cos(hz);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		/// <summary>The Euler angles in degrees, each in 0..360.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				double sinX = 2.0 * (w * x - y * z);
				if (sinX > 1.0)
				{
					sinX = 1.0;
				}
				else if (sinX < -1.0)
				{
					sinX = -1.0;
				}
				double ax = Math.Asin(sinX);
				double ay = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
				double az = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
			}
		}

		private static float Degrees(double radians)
		{
			double d = radians * 180.0 / Math.PI;
			if (d < 0.0)
			{
				d += 360.0;
			}
			if (d >= 360.0)
			{
				d -= 360.0;
			}
			return (float)d;
		}
	}
}
