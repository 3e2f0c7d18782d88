using System;
using System.Collections;
using UnityEngine;

namespace NGUISetting
{
	public static class MyFunction
	{
		/// <summary>Run with StartCoroutine: waits the seconds, then runs the action.</summary>
		public static IEnumerator DelayDo(Action action, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}

		/// <summary>The direction's angle from the +x axis, counter-clockwise, in degrees 0..360.</summary>
		public static float Angle360(Vector3 dir)
		{
			float a = (float)(Math.Atan2(dir.y, dir.x) * 180 / Math.PI);
			return a < 0 ? a + 360 : a;
		}

		/// <summary>h in degrees 0..360, s and v 0..1.</summary>
		public static Color HSVtoRGB(float h, float s, float v)
		{
			h = (h % 360 + 360) % 360 / 60;
			int i = (int)h;
			float f = h - i, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
			switch (i)
			{
				case 0: return new Color(v, t, p);
				case 1: return new Color(q, v, p);
				case 2: return new Color(p, v, t);
				case 3: return new Color(p, q, v);
				case 4: return new Color(t, p, v);
				default: return new Color(v, p, q);
			}
		}
	}
}
